namespace JalreVo.ViewModels
{
    /// <summary>
    /// Names of PersonBaseViewModel's properties, which it raises by these constants because
    /// several derived values are re-announced together.
    /// </summary>
    public static class PropertyNames
    {
        public const string FullName = "FullName";
        public const string Image = "Image";
        public const string Email = "Email";
        public const string Phone = "Phone";
        public const string Occupation = "Occupation";
        public const string Country = "Country";
        public const string City = "City";
        public const string State = "State";
        public const string UserProfile = "UserProfile";
        public const string FilePath = "FilePath";
        public const string IsEdit = "IsEdit";
        public const string CanChooseImage = "CanChooseImage";
        public const string Occupations = "Occupations";
        public const string States = "States";
        public const string Countries = "Countries";
    }
}
