namespace Lanbedex.Dralelix.ClientPackageInterface
{
    /// <summary>
    /// What every client component package says of itself.
    /// </summary>
    public interface IPackageInterface
    {
        string PackageName { get; }
        System.Version PackageVersion { get; }
    }
}
