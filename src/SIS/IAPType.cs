namespace SIS
{
    /// <summary>
    /// It indicates the type of the 
    /// in-app purchase item.
    /// </summary>
    public enum IAPType
    {
        /// <summary>
        /// This consumable in-app purchase item can 
        /// be purchased multiple times.
        /// For example: 100 coins.
        /// </summary>
        consumable,
        /// <summary>
        /// This non-consumable in-app purchase item can 
        /// be purchased only once.
        /// For example: disable ads.
        /// </summary>
        nonConsumable,
        /// <summary>
        /// This subscription in-app purchase item can 
        /// be renewed after the time finished.
        /// For example: 5 lives every 10 minutes.
        /// </summary>
        subscription,
        /// <summary>
        /// This consumable virtual in-app purchase item can 
        /// be purchased multiple times.
        /// For example: 100 coins.
        /// </summary>
        consumableVirtual,
        /// <summary>
        /// This non-consumable virtual in-app purchase item can 
        /// be purchased only once.
        /// For example: add the level 5 of the game.
        /// </summary>
        nonConsumableVirtual        

    }
}
