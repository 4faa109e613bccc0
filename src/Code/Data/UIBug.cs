/*
 * Wraps a Bug and its ReceivedData, handing both to UIEstimatableEntityBase unchanged.
 */
namespace HappyBa.Code.Data
{
    internal class UIBug : UIEstimatableEntityBase
    {
        public UIBug(Bug entity, ReceivedData data) :
            base(entity, data)
        {
        }
    }
}
