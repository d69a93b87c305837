namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// GPS (Global Positioning System) fix types.
    /// </summary>
    public enum GpsFix
    {
        /// <summary>
        /// The GPS does not support reporting its fix type.
        /// </summary>
        Unknown,
        /// <summary>
        /// No GPS fix.
        /// </summary>
        NoFix,
        /// <summary>
        /// 2D GPS fix.
        /// </summary>
        Fix2D,
        /// <summary>
        /// 3D GPS fix.
        /// </summary>
        Fix3D
    }
}
