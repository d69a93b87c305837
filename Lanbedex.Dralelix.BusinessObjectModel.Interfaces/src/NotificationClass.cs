namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// class is a container for publisher node notification classes that are understood by the asset management
    /// business model
    /// </summary>
    public class NotificationClass
    {
        /// <summary>
        /// this const defines the name of the of the block model truck destination dispatch notification
        /// </summary>
        public const string BlockModelTruckDispatch = "BlockModelTruckDispatch";
    }
}
