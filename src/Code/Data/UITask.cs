/*
 * Wraps a Task and its ReceivedData, handing both to UIEstimatableEntityBase unchanged.
 */
namespace HappyBa.Code.Data
{
    internal class UITask : UIEstimatableEntityBase
    {
        public UITask(Task entity, ReceivedData data) :
            base(entity, data)
        {
        }
    }
}
