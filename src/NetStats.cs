/*
 * Keeps per-message-type traffic counters and estimates the bytes those messages cost on the wire.
 * Types must be added with RegisterType before LogSend or LogReceive, whose dictionary lookup
 * throws on an unknown type; sends and receives add to the same counters. All access to the table
 * goes through syncRoot, and Clear zeroes the counters while keeping the registrations.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/** 
 * User defined network traffic logger
 */
public static class NetStats
{
	private static System.Object syncRoot = new System.Object();

	public static Dictionary<Type, PacketStats> packets = new Dictionary<Type, PacketStats>();

	public class PacketStats
	{
		public Type packetType;

		public int count;
		public long payloadSize;
		public long packetSize;
		public int maxSegCount;
		public int totalSegCount;

		public PacketStats() { }

		public void Clear()
		{
			this.count = 0;
			this.payloadSize = this.packetSize = 0;
			this.maxSegCount = this.totalSegCount = 0;
		}
	}

	public static void RegisterType(Type type)
	{
		lock (syncRoot)
		{
			// Dictionary.Add throws if a type is registered twice.
			packets.Add(type, new PacketStats{packetType = type});
		}
	}

	/**
	 * Assuming a segment payload of 1460 bytes.
	 **/
	private static void FillPacketEstimation(PacketStats stats, long size)
	{
		const int mtu = 1460;
		long totalTcpBytes = size + 22; // + Frame Stream (22 = 20 CustomHeader + 2 Length)
		// The segment count is a ceiling division and minSegCount is the floor, so they differ by
		// one only when a partial segment remains. Example: size 100 gives 122 bytes and one
		// partial segment, so packetSize grows by 18 + max(40+122, 46) + 18 + 52 = 250.
		long totalSegCount = (totalTcpBytes + mtu - 1) / mtu;
		long minSegCount = totalTcpBytes / mtu;
		stats.packetSize += minSegCount * 1588 +
				(totalSegCount - minSegCount) * (18 + (int)Mathf.Max(40 + (totalTcpBytes % mtu), 46) + 18 + 52);
		stats.totalSegCount += (int)totalSegCount;
		stats.maxSegCount = (int)Mathf.Max(stats.maxSegCount, totalSegCount);
	}

	public static void LogSend(Type type, long size)
	{
		lock (syncRoot)
		{
			PacketStats stats = packets[type];
			stats.count++;
			stats.payloadSize += size;
			FillPacketEstimation(stats, size);
		}
	}

	public static void LogReceive(Type type, long size)
	{
		lock (syncRoot)
		{
			PacketStats stats = packets[type];
			stats.count++;
			stats.payloadSize += size;
			FillPacketEstimation(stats, size);
		}
	}

	public static void Clear()
	{
		lock (syncRoot)
		{
			foreach (var kvp in packets)
			{
				kvp.Value.Clear();
			}
		}
		DevCon.Log("Cleared.");
	}

	public static void Print()
	{
		DevCon.Log("{0,-30} | {1,6} | {2,10} | {3,10} | {4,7} | {5,7} | {6,7} | ",
					"Packet", "#", "Total Pld", "Total Pck", "Pld/Pck", "AveSeg#", "MaxSeg#");
		DevCon.Log("{0:L30} | {1:L6} | {2:L10} | {3:L10} | {4:L7} | {5:L7} | {6:L7} | ",
					(PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty);
		long totalPacketSize = 0;
		// Only types logged at least once are listed and counted in the total.
		lock (syncRoot)
		{
			List<PacketStats> listStats = new List<PacketStats>(packets.Count);
			foreach (var pair in packets)
			{
				if (pair.Value.count > 0)
				{
					listStats.Add(pair.Value);
					totalPacketSize += pair.Value.packetSize;
				}
			}
			// Most-logged types come first, sorted by count.
			listStats.Sort((PacketStats obj1, PacketStats obj2) =>
						{
							return obj2.count - obj1.count;
						}
			);
			foreach (var stat in listStats)
			{
				// Integer math keeps two decimals: payload 100 over packet 250 gives 100*10000/250
				// = 4000, shown as 40. The amc value keeps one decimal the same way, so 3 segments
				// over 2 packets gives 30/2 = 15, shown as 1.5.
				float percent = (float)(stat.payloadSize * 10000L / stat.packetSize) / 100f ;
				float amc = (float)((stat.totalSegCount * 10) / stat.count) / 10f;
				DevCon.Log("{0,-30} | {1,6:N0} | {2,10:N0} | {3,10:N0} | {4,6}% | {5,7:N0} | {6,7:N0} | ",
							stat.packetType.ToString().Substring(6), stat.count, stat.payloadSize, stat.packetSize,
							percent, amc, stat.maxSegCount);
			}
		}
		DevCon.Log("{0:L30} | {1:L6} | {2:L10} | {3:L10} | {4:L7} | {5:L7} | {6:L7} | ",
					(PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty, (PaddedString)String.Empty);
		DevCon.Log("Estimated Snd/Rcv data via network : {0:N0} bytes", totalPacketSize);
	}
}
