// The host's part of the start, as VIZEX (a Windows program, not in the tree) does it through
// DralelixInterface: set the folders, create the client layer, connect, and show the connection
// state, the equipment list and its attribute changes, reference data changes and historic data.
// Run from the run folder: mono VizexHost.exe [seconds]  (no seconds: until Enter is pressed)
using System;
using System.Collections.Generic;
using System.Threading;
using DralelixInterface;
using Lanbedex.Dralelix.Common;

namespace VizexHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The plug-ins and settings are laid out under the folder of this program.
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            LocalMachineInformation.ApplicationFolder = folder;
            LocalMachineInformation.DynamicAssemblyFolder = folder;

            IntPtr clientLayer = DralelixInterfaceDLL.CreateClientLayer(
                status => Console.WriteLine("status: " + status),
                (eventServer, generalServices, referenceData) => Console.WriteLine(
                    "connection: event server " + eventServer + ", general services " + generalServices + ", reference data " + referenceData));
            DralelixInterfaceDLL.Connect(clientLayer);
            Console.WriteLine("connected");

            IntPtr referenceObserver = DralelixInterfaceDLL.CreateReferenceDataObserver(
                (name, type, version) => Console.WriteLine("reference data changed: " + name + " (" + type + ") version " + version),
                (version, time) => Console.WriteLine("reference data version " + version + " published at " + time));
            IntPtr equipmentList = DralelixInterfaceDLL.CreateEquipmentList(clientLayer,
                equipment => Show("equipment", equipment),
                (equipment, flags) => Show("equipment changed (" + flags + ")", equipment));

            DateTime end = DateTime.Now;
            DateTime start = end.AddHours(-12);
            DralelixInterfaceDLL.LoadHistoricData(clientLayer, start, end, () =>
            {
                Console.WriteLine("historic data loaded: " + start + " to " + end);
                DralelixInterfaceDLL.DoHistoricNotify(clientLayer, start, end);
            });

            if (args.Length > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(int.Parse(args[0])));
            }
            else
            {
                Console.WriteLine("press Enter to stop");
                Console.ReadLine();
            }

            DralelixInterfaceDLL.ReleaseEquipmentList(clientLayer, equipmentList);
            DralelixInterfaceDLL.ReleaseReferenceDataObserver(referenceObserver);
            DralelixInterfaceDLL.ReleaseClientLayer(clientLayer);
            Console.WriteLine("released");
            return 0;
        }

        private static void Show(string what, IntPtr equipment)
        {
            List<string> values = new List<string>();
            foreach (KeyValuePair<string, string> value in DralelixInterfaceDLL.GetEquipmentValues(equipment))
            {
                if (!string.IsNullOrEmpty(value.Value))
                {
                    values.Add(value.Key + "=" + value.Value);
                }
            }
            Console.WriteLine(what + ": " + DralelixInterfaceDLL.GetEquipmentCode(equipment) + " " + string.Join(", ", values.ToArray()));
        }
    }
}
