/*
 * Runs the model types once from a console and prints what they report. A coupler row is
 * validated, copied and marked correct. An eight-slot sample collection is filled. The IP list is
 * loaded, extended, edited and trimmed, and its remaining entries are written out as JSON. Each
 * block uses objects built before it: the removal acts on the entry that was selected just before
 * it.
 */
using System;
using System.Net;
using System.Text.Json;
using EspressivoMaster.Model;

namespace EspressivoMaster.Example
{
	internal static class Program
	{
		private static void Main()
		{
			var row = new DynamicCouplerDataGrid();
			// Prints every change notice, so the output shows which notices each assignment
			// raises.
			row.PropertyChanged += (s, e) => Console.WriteLine("  notice: " + e.PropertyName);
			row.dgCoupleSrc = "17";
			Console.WriteLine("source 17: " + row["dgCoupleSrc"] + ", HasErrors " + row.HasErrors);
			row.dgCoupleSrc = "5";
			Console.WriteLine("source 5: " + (row["dgCoupleSrc"] ?? "valid") + ", HasErrors " + row.HasErrors);

			DynamicCouplerDataGrid copy = row.copy();
			copy.dgComment = "copied";
			Console.WriteLine("copy: source " + copy.dgCoupleSrc + ", comment " + copy.dgComment + " (original " + row.dgComment + ")");

			row.checkCorrect(2, false);
			Console.WriteLine("set 2 false: IsCouplingCorrect " + row.IsCouplingCorrect);
			row.checkCorrect(2, true);
			Console.WriteLine("set 2 true: IsCouplingCorrect " + row.IsCouplingCorrect);

			var samples = new SampleCollection<string>();
			for (int i = 0; i < 8; i++)
			{
				samples[i] = "channel " + (i + 1);
			}
			Console.WriteLine("sample 7: " + samples[7]);

			var ip = new IpData();
			ip.LoadIpData(true);
			Console.WriteLine("defaults: " + string.Join(", ", ip.IpNameList));
			ip.AddIpDataset("Bench", IPAddress.Loopback);
			// Bench was appended last, so Count - 1 selects it and the CurrentIp write goes to
			// Bench.
			ip.IpListSelected = ip.IpNameList.Count - 1;
			ip.CurrentIp = "192.000.002.001";
			Console.WriteLine("Bench set to 192.000.002.001: " + ip.CurrentIp);
			ip.RemoveIpDataset();
			Console.WriteLine("after removal: " + ip.IpNameList.Count + " entries, current " + ip.CurrentIp);

			var data = new jsonData();
			// One index walks both lists, which relies on the name and address lists keeping the
			// same length after the add and remove above.
			for (int i = 0; i < ip.IpNameList.Count; i++)
			{
				data.EspressivoMasterName.Add(ip.IpNameList[i]);
				data.IpAddress.Add(ip.IpAddressList[i].ToString());
			}
			Console.WriteLine(JsonSerializer.Serialize(data));
		}
	}
}
