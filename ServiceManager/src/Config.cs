/*
 * Holds the service's settings as a tree of public-field classes that XmlConfig saves and loads as
 * XML. The Config constructor creates each nested settings object, so a new Config has no null
 * sub-objects except the Tags array. QualityRangeDef likewise creates its three ranges. Each
 * Transfer entry describes one tag copy between the source and destination servers.
 */
using System;

namespace ServiceManager
{
	[Serializable]
	public class Config
	{
		public string ServiceName;
		public string ServiceDisplayName;
		public string ServiceDescription;
		public bool ServiceAutoStart;
		public OPCServer SourceOPCServer;
		public OPCServer DestinationOPCServer;
		public QualityRangeDef QualityRanges;
		public QualityRangeDef ExtStatusRanges;
		public StatusTextDef StatusText;
		/// <summary>
		/// Tags is not created by the constructor, so it stays null until it is assigned or loaded
		/// from a file.
		/// </summary>
		public Transfer[] Tags;

		public Config()
		{
			SourceOPCServer = new OPCServer();
			DestinationOPCServer = new OPCServer();
			QualityRanges = new QualityRangeDef();
			ExtStatusRanges = new QualityRangeDef();
			StatusText = new StatusTextDef();
		}
	}

	[Serializable]
	public class OPCServer
	{
		public string ProgID;
		public string ServerName;
	}

	[Serializable]
	public class StatusTextDef
	{
		public string REQStatusString;
		public string PPSREQString;
	}

	[Serializable]
	public class RangeDef
	{
		/// <summary>
		/// Min and Max are zero on a RangeDef built by QualityRangeDef until they are set or
		/// loaded.
		/// </summary>
		public int Min;
		public int Max;
		public string QualityTagText;
	}

	[Serializable]
	public class QualityRangeDef
	{
		public RangeDef Bad;
		public RangeDef Uncertain;
		public RangeDef Good;

		public QualityRangeDef()
		{
			Bad = new RangeDef();
			Good = new RangeDef();
			Uncertain = new RangeDef();
		}
	}

	[Serializable]
	public class Transfer
	{
		public XferType Type;
		public string SourceTag;
		public string ExtStatusSourceTag;
		public string DestinationTag;
		public string DestinationTagQuality;
		public string DestinationTagReqStat;
		public string DestinationTagPPSReq;

		/// <summary>
		/// Copies all seven fields into a new Transfer, so assigning a field on either object later
		/// leaves the other unchanged.
		/// </summary>
		public Transfer Clone()
		{
			Transfer tfer = new Transfer();
			tfer.DestinationTag = DestinationTag;
			tfer.DestinationTagPPSReq = DestinationTagPPSReq;
			tfer.DestinationTagQuality = DestinationTagQuality;
			tfer.DestinationTagReqStat = DestinationTagReqStat;
			tfer.ExtStatusSourceTag = ExtStatusSourceTag;
			tfer.SourceTag = SourceTag;
			tfer.Type = Type;
			return tfer;
		}
	}
}
