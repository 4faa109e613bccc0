/*
 * Wraps an Impediment and its ReceivedData, handing both to UIStatebleEntityBase unchanged.
 */
namespace HappyBa.Code.Data
{
    internal class UIImpediment : UIStatebleEntityBase
    {
        public UIImpediment(Impediment entity, ReceivedData data) :
            base(entity, data)
        {
        }
    }
}
