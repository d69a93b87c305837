namespace Lanbedex.Dralelix.ClientComponentFactoryInterface
{
    using Lanbedex.Dralelix.ClientPackageInterface;

    /// <summary>
    /// The factory each client component assembly holds as Lanbedex.Dralelix.Factory.ClientComponentFactory.
    /// </summary>
    public interface IClientComponentFactory
    {
        bool GetPackageInterface(string interfaceName, ref IPackageInterface packageInterface);
        string GetPackageInterfaceName { get; }
    }
}
