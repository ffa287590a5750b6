/*
 * Audio recorder states with implicit values, so Recording is 0.
 */
namespace JalreVo.Helpers
{
    public enum AudioStatus
    {
        Recording,
        WaitingToSend,
        None,
    }
}
