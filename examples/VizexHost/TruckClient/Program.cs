// The other client of the demo and of the start test: the client layer of one truck, as its on-board
// unit (application "MDU") runs it, records an attribute against the truck. The event server passes
// the event on to the other clients, such as the host. It runs beside a host, in a folder of its own
// under the host's folder (the host's settings, its own client database), and stops once it has
// handed the event to the event server.
// Run from the host's folder: mono TruckClient.exe <equipment> <attribute> <value>
using System;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;

namespace TruckClient
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string equipment = args[0];
            LocalMachineInformation.DynamicAssemblyFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            LocalMachineInformation.ApplicationFolder = Environment.CurrentDirectory;
            string hostSettings = ConfigurationManager.GetMachineConfigurationFolderPath();
            LocalMachineInformation.ApplicationFolder = Path.Combine(Environment.CurrentDirectory, equipment);
            foreach (string file in Directory.GetFiles(hostSettings))
            {
                File.Copy(file, Path.Combine(ConfigurationManager.GetMachineConfigurationFolderPath(), Path.GetFileName(file)), true);
            }
            ClientDatabaseConnectionConfiguration database = (ClientDatabaseConnectionConfiguration)
                ConfigurationManager.GetMachineConfiguration(new ClientDatabaseConnectionConfiguration(), "");
            database.DatabaseName = equipment + "ClientDatabase";
            ConfigurationManager.SetMachineConfiguration(database, "");

            IClientLayerObjectBuilder truck = ClientLayerObjectBuilderLoader.Instance();
            truck.Initialise("MDU", "Default", false, equipment, false);
            ICommunications comms = truck.GetCommunicationsManagerInstance();
            comms.Start();
            while (!comms.IsConnected(ConnectionSubsystem.Events))
            {
                Thread.Sleep(500);
            }
            truck.GetEventRoutingManagerInstance().SubmitEvent(truck.GetEventFactoryInstance().Attribute.CreateAttributeEventRecordAttributeAgainstEquipment(
                equipment, args[1], args[2], "MDU", DateTime.Now, null));
            Console.WriteLine(equipment + ": " + args[1] + " = " + args[2]);

            // The communications manager sends what the event store holds on its next poll.
            Thread.Sleep(TimeSpan.FromSeconds(5));
            truck.Dispose();
            return 0;
        }
    }
}
