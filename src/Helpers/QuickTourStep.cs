/*
 * Quick tour steps in order, Welcome through Finish, numbered 0 to 6.
 */
namespace JalreVo.Helpers
{
    public enum QuickTourStep
    {
        Welcome,
        Step1,
        Step2,
        Step3,
        Step4,
        Step5,
        Finish
    }
}
