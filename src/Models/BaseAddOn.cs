namespace JalreVo.Models
{
    /// <summary>
    /// Fields every add-on shares, whether it comes from the catalogue (AddOnsByTypeGetResponse)
    /// or belongs to an agreement (Requests.Addon). Plain properties: both subclasses carry their
    /// own change notification where they need it.
    /// </summary>
    public class BaseAddOn
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }
    }
}
