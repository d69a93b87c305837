// Stand-in for the Dralelix servers (event, general services, reference data, business model;
// not in the tree). Start: mono DralelixServers.exe [port | esPort gsPort rdPort bmPort] [--data folder]
// One port serves all four URIs; four ports give each server its own (defaults 18809-18812, the
// ports in Configuration/ClientConnectionConfigurationRemoting.xml). Binds 127.0.0.1 only and runs
// until it is stopped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Belikov.GenuineChannels.GenuineTcp;
using Lanbedex.Dralelix.Common.Communications;

namespace DralelixServers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            List<int> ports = new List<int>();
            string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReferenceData");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataFolder = args[++i];
                }
                else
                {
                    ports.Add(int.Parse(args[i]));
                }
            }
            if (ports.Count == 0)
            {
                ports.AddRange(new int[] { 18809, 18810, 18811, 18812 });
            }
            if (ports.Count != 1 && ports.Count != 4)
            {
                Console.Error.WriteLine("usage: DralelixServers.exe [port | eventPort generalServicesPort referenceDataPort businessModelPort] [--data folder]");
                return 2;
            }

            foreach (int port in new HashSet<int>(ports))
            {
                Hashtable properties = new Hashtable();
                properties["name"] = "DralelixServers" + port;
                properties["port"] = port;
                properties["bindTo"] = "127.0.0.1";
                properties["machineName"] = "127.0.0.1";
                ChannelServices.RegisterChannel(new GenuineTcpChannel(properties, null, null), false);
            }

            ServerState state = new ServerState();
            EventServer eventServer = new EventServer(state);
            ReferenceDataServer referenceDataServer = new ReferenceDataServer(state, dataFolder);
            RemotingServices.Marshal(eventServer, RemotingConstants.EventServerRemoteUri);
            RemotingServices.Marshal(new GeneralServicesServer(state), RemotingConstants.GeneralServicesRemoteUri);
            RemotingServices.Marshal(referenceDataServer, RemotingConstants.ReferenceDataRemoteUri);
            RemotingServices.Marshal(new BusinessModelServer(state, eventServer, referenceDataServer, dataFolder), RemotingConstants.BusinessModelServerRemoteUri);

            Console.WriteLine("DralelixServers listening on 127.0.0.1 port(s) " + string.Join(", ", ports.ConvertAll(p => p.ToString()).ToArray()));
            Console.Out.Flush();

            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
