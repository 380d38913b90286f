/*
 * Tests the IP list model: loading defaults, adding and removing named entries, the CurrentIp text
 * tied to the selected entry, and a JSON round trip of names and addresses. Names and addresses
 * sit in two lists that must stay the same length. The selection index picks which entry CurrentIp
 * reads and writes. TwoEntries builds a fresh object with loopback at index 0 and a second address
 * at index 1.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using EspressivoMaster.Model;
using Xunit;

namespace EspressivoData.Tests
{
	public class IpDataTests
	{
		private static IpData TwoEntries()
		{
			var ip = new IpData();
			ip.AddIpDataset("Loop", IPAddress.Loopback);
			ip.AddIpDataset("Doc", IPAddress.Parse("192.0.2.1"));
			return ip;
		}

		[Fact]
		public void LoadDefaultGivesSixEntriesWithTheFirstSelected()
		{
			var ip = new IpData();
			ip.LoadIpData(true);
			Assert.Equal(6, ip.IpNameList.Count);
			Assert.Equal(6, ip.IpAddressList.Count);
			Assert.Equal("Windows auto", ip.IpNameList[0]);
			Assert.Equal(0, ip.IpListSelected);
			Assert.Equal(ip.IpAddressList[0].ToString(), ip.CurrentIp);
		}

		[Fact]
		public void LoadWithoutDefaultLeavesTheListsAlone()
		{
			var ip = new IpData();
			ip.AddIpDataset("Bench", IPAddress.Loopback);
			// With false, no defaults are added and existing entries are not cleared.
			ip.LoadIpData(false);
			Assert.Equal(new[] { "Bench" }, ip.IpNameList);
			Assert.Equal(new[] { IPAddress.Loopback }, ip.IpAddressList);
		}

		[Fact]
		public void AddAppendsAndRemoveTakesTheSelectedEntryButNeverTheFirst()
		{
			var ip = new IpData();
			ip.LoadIpData(true);
			ip.AddIpDataset("Bench", IPAddress.Parse("192.0.2.10"));
			Assert.Equal("Bench", ip.IpNameList[6]);
			Assert.Equal("192.0.2.10", ip.IpAddressList[6].ToString());

			// Index 6 is the appended Bench, and removing it takes it from both lists. Removing
			// with index 0 selected leaves the first entry in place, and the count stays at 6.
			ip.IpListSelected = 6;
			ip.RemoveIpDataset();
			Assert.Equal(6, ip.IpNameList.Count);
			Assert.DoesNotContain("Bench", ip.IpNameList);
			Assert.Equal(6, ip.IpAddressList.Count);

			ip.IpListSelected = 0;
			ip.RemoveIpDataset();
			Assert.Equal(6, ip.IpNameList.Count);
			Assert.Equal("Windows auto", ip.IpNameList[0]);
		}

		[Fact]
		public void CurrentIpFollowsTheSelectionAndStoresTheParsedAddress()
		{
			IpData ip = TwoEntries();
			ip.IpListSelected = 1;
			Assert.Equal("192.0.2.1", ip.CurrentIp);

			var names = new List<string>();
			ip.PropertyChanged += (s, e) => names.Add(e.PropertyName);
			ip.CurrentIp = "198.051.100.007";
			Assert.Equal("198.51.100.7", ip.CurrentIp);
			Assert.Equal("198.51.100.7", ip.IpAddressList[1].ToString());
			Assert.Equal(new[] { "CurrentIp" }, names);

			// Text that does not parse is ignored: the address stays and no notice is raised.
			ip.CurrentIp = "no address";
			Assert.Equal("198.51.100.7", ip.CurrentIp);
			Assert.Single(names);
		}

		[Fact]
		public void SelectionPastTheEndFallsBackToTheFirstEntry()
		{
			IpData ip = TwoEntries();
			// Index 2 is one past the last of two entries, so the selection resets to 0 and
			// CurrentIp reads the loopback address.
			ip.IpListSelected = 2;
			Assert.Equal("127.0.0.1", ip.CurrentIp);
			Assert.Equal(0, ip.IpListSelected);
		}

		[Fact]
		public void JsonDataSurvivesARoundTrip()
		{
			var data = new jsonData();
			data.EspressivoMasterName.AddRange(new[] { "Loop", "Doc" });
			data.IpAddress.AddRange(new[] { "127.0.0.1", "192.0.2.1" });

			// A serialize-then-deserialize pass with default System.Text.Json options must return
			// both lists equal and in order.
			var back = JsonSerializer.Deserialize<jsonData>(JsonSerializer.Serialize(data));
			Assert.Equal(data.EspressivoMasterName, back.EspressivoMasterName);
			Assert.Equal(data.IpAddress, back.IpAddress);
		}
	}
}
