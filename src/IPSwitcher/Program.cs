/*
 * Runs the profile dialog twice from the console: first to create a profile, then to edit that
 * same profile, writing every field to standard output after each accepted run.
 */
using System;
using System.Windows.Forms;

namespace IPSwitcher
{
    static class Program
    {
        /// <summary>
        /// Opens the dialog for a new profile, prints it, then opens it again for editing.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Property pro = null;
            // The null profile goes in by ref and the dialog hands back the one it built; anything
            // but OK ends the program before printing.
            if (frmAddIP.ShowfrmAddIP(false, ref pro) != DialogResult.OK)
            {
                return;
            }
            Print(pro);
            if (frmAddIP.ShowfrmAddIP(true, ref pro) == DialogResult.OK)
            {
                Print(pro);
            }
        }

        static void Print(Property pro)
        {
            Console.WriteLine("Name: " + pro.Name);
            Console.WriteLine("NetcardName: " + pro.NetcardName);
            Console.WriteLine("DHCPEnabled: " + pro.DHCPEnabled);
            Console.WriteLine("Ip: " + string.Join(", ", pro.Ip));
            Console.WriteLine("SubnetMask: " + string.Join(", ", pro.SubnetMask));
            Console.WriteLine("Gateway: " + string.Join(", ", pro.Gateway));
            Console.WriteLine("AutoDNS: " + pro.AutoDNS);
            Console.WriteLine("Dns: " + string.Join(", ", pro.Dns));
        }
    }
}
