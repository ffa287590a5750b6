/*
 * Lists the six add-on categories, numbered 0 through 5.
 */
namespace JalreVo.Helpers
{
    public enum AddOnType
    {
        members = 0,
        nonDisclosure = 1,
        pinkyChallenge = 2,
        businessDeal = 3,
        iou = 4,
        spitball = 5
    }
}
