// Stand-in for the licensing component that this project does not have. It refuses every key:
// ProcessKey, Validate and SetActivationKey always throw, so the trial stays in force.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace BeltaVel
{
    public sealed class LicenseInfo
    {
        public LicenseInfo()
        {
            keyDetails = new KeyDetails();
            Machine = new MachineInfo();
        }

        public KeyDetails keyDetails { get; private set; }

        public MachineInfo Machine { get; private set; }

        public void ProcessKey(string key)
        {
            throw new InvalidOperationException("Licence key refused.");
        }

        public void Validate(string key)
        {
            throw new InvalidOperationException("Licence key refused.");
        }

        public void SetActivationKey(string key)
        {
            throw new InvalidOperationException("Licence key refused.");
        }

        public sealed class KeyDetails
        {
            public string LicensedTo { get; set; }
            public string LicenseKey { get; set; }
        }

        public sealed class MachineInfo
        {
            /// <summary>
            /// The physical address of this machine's first working network interface other than
            /// loopback, or "" when it has none.
            /// </summary>
            public string MacAddress
            {
                get
                {
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .Select(nic => nic.GetPhysicalAddress().ToString())
                        .FirstOrDefault() ?? "";
                }
            }
        }
    }
}
