/*
 * Holds a machine's code, MAC address and computer name, and ToString joins all three into one
 * labelled line.
 */
namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class MachineCode
    {
        public string Code { get; set; }
        public string Mac { get; set; }
        public string ComputerName { get; set; }

        public override string ToString()
        {
            return "Code:" + Code + ", Mac:" + Mac + ", ComputerName:" + ComputerName;
        }
    }
}
