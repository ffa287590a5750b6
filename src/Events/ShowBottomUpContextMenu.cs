/*
 * A Prism pub/sub event whose payload is a single bool.
 */
using Prism.Events;

namespace JalreVo.Events
{
    public class ShowBottomUpContextMenu : PubSubEvent<bool>
    {
        public ShowBottomUpContextMenu()
        {
        }
    }
}
