/*
 * Loads car and track definitions from XML text assets under Resources into static lists that
 * other code reads once Load has run. Load calls CarXmlLoad, then TrackXmlLoad. Each of these
 * parses every Data element of its document into a new info object and appends it to its list.
 * Text codes become enum values by exact string match. Load fills only the car and track lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class DB
{	
	
	public enum CarClass
	{
		S,A,B,C,D,
	}

	public enum DriveLevel
	{
		Easy,Medium,Hard,VeryHard,Extreme,
	}

	public enum TargetType
	{
		DeathCount,CarCount,TrackClearCount,TargetTrackClear,TargetTrackRecord,EveryPlayUpload,
	}

	public enum RewardType
	{
		Coin,Car,
	}

	public enum RewardState
	{
		NotRecieve,Receivable,Received,
	}


	public class CarInfo
	{
		public int				UID;

		public string			name;

		public int				maxSpeedLevel;

		public int				minSpeedLevel;

		public int				accelerationLevel;

		public int				breakLevel;

		public int				curveLevel;

		public int				price;

		public string			prefab;

		public CarClass			classLevel;

		public string			sprite;
	}

	public class TrackInfo
	{
		public int				UID;

		public string			name;

		public float			ambientRed;

		public float			ambientGreen;

		public float			ambientBlue;

		public string			skybox;

		public string			prefab;

		public DriveLevel		driveLevel;

		public string			openTrack;

		public string			sprite;

		public float			mission1;

		public float			mission2;

		public float			mission3;

		public float			mission4;

		public string			leaderboardid;
	}

	public class AchievementInfo
	{
		public int				UID;

		public string			title;

		public string			description;

		public TargetType		targetType;
		
		public string			targetValue_str;
		
		public int				targetValue_num;
		
		public RewardType		rewardType;

		public string			rewardValue_str;
		
		public int				rewardValue_num;
		
		public string			image;
	}

	/// <summary>
	/// Entries keep their XML order. Load only appends, so calling it a second time adds another
	/// copy of every entry.
	/// </summary>
	public static List<CarInfo>				kCarInfoList = new List<CarInfo>();

	public static List<TrackInfo>			kTrackInfoList = new List<TrackInfo>();

	public static List<AchievementInfo>		kAchievementInfoList = new List<AchievementInfo>();

	/// <summary>
	/// Expects a Car root whose Data children hold ID, Name, MaxSpeed, MinSpeed, Acceleration,
	/// Break, Curve, Price, Class, Prefab and Sprite. If one is missing, SelectSingleNode returns
	/// null and the InnerText read throws. A non-integer number makes int.Parse throw.
	/// </summary>
	private static void CarXmlLoad(string _fileName)
	{
		// Resources.Load returns null when no asset exists at this path, and then the asset.text
		// read throws.
		TextAsset asset = (TextAsset)Resources.Load("Data/" + _fileName);
		XmlDocument doc = new XmlDocument();
		// With no resolver set, external DTDs and entities are not fetched while the text is
		// parsed.
		doc.XmlResolver = null;
		doc.LoadXml(asset.text);

		XmlNodeList nodes = doc.SelectNodes("Car/Data");
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlNode node = nodes[i];

			CarInfo info = new CarInfo();
			info.UID = int.Parse(node.SelectSingleNode("ID").InnerText);
			info.name = node.SelectSingleNode("Name").InnerText;
			info.maxSpeedLevel = int.Parse(node.SelectSingleNode("MaxSpeed").InnerText);
			info.minSpeedLevel = int.Parse(node.SelectSingleNode("MinSpeed").InnerText);
			info.accelerationLevel = int.Parse(node.SelectSingleNode("Acceleration").InnerText);
			info.breakLevel = int.Parse(node.SelectSingleNode("Break").InnerText);
			info.curveLevel = int.Parse(node.SelectSingleNode("Curve").InnerText);
			info.price = int.Parse(node.SelectSingleNode("Price").InnerText);

			// The class text must equal one of the five letters exactly; any other value leaves
			// classLevel at its default, CarClass.S.
			string classLevel = node.SelectSingleNode("Class").InnerText;
			if(classLevel.CompareTo("S") == 0)
			{info.classLevel = CarClass.S;}
			if(classLevel.CompareTo("A") == 0)
			{info.classLevel = CarClass.A;}
			if(classLevel.CompareTo("B") == 0)
			{info.classLevel = CarClass.B;}
			if(classLevel.CompareTo("C") == 0)
			{info.classLevel = CarClass.C;}
			if(classLevel.CompareTo("D") == 0)
			{info.classLevel = CarClass.D;}

			info.prefab = node.SelectSingleNode("Prefab").InnerText;
			info.sprite = node.SelectSingleNode("Sprite").InnerText;

			kCarInfoList.Add(info);
		}
	}

	/// <summary>
	/// Follows the same pattern as the car loader. OpenTrack is the only element checked for
	/// presence, so openTrack stays null when it is absent.
	/// </summary>
	private static void TrackXmlLoad(string _fileName)
	{
		TextAsset asset = (TextAsset)Resources.Load("Data/" + _fileName);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(asset.text);

		XmlNodeList nodes = doc.SelectNodes("Track/Data");
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlNode node = nodes[i];

			TrackInfo info = new TrackInfo();
			info.UID = int.Parse(node.SelectSingleNode("ID").InnerText);
			info.name = node.SelectSingleNode("Name").InnerText;
			info.skybox = node.SelectSingleNode("SkyBox").InnerText;
			// Channels are written as 0–255 in the XML and divided by 255 to give 0–1, so 128
			// becomes about 0.502.
			info.ambientRed = float.Parse(node.SelectSingleNode("AmbientRed").InnerText) / 255;
			info.ambientGreen = float.Parse(node.SelectSingleNode("AmbientGreen").InnerText) / 255;
			info.ambientBlue = float.Parse(node.SelectSingleNode("AmbientBlue").InnerText) / 255;
			info.prefab = node.SelectSingleNode("Prefab").InnerText;
			
			// Only "Easy", "Medium", "Hard", "VeryHard" and the upper-case "EXTREME" are matched;
			// any other text leaves driveLevel at its default, Easy.
			string level = node.SelectSingleNode("Level").InnerText;
			if(level.CompareTo("Easy") == 0)
			{info.driveLevel = DriveLevel.Easy;}
			if(level.CompareTo("Medium") == 0)
			{info.driveLevel = DriveLevel.Medium;}
			if(level.CompareTo("Hard") == 0)
			{info.driveLevel = DriveLevel.Hard;}
			if(level.CompareTo("VeryHard") == 0)
			{info.driveLevel = DriveLevel.VeryHard;}
			if(level.CompareTo("EXTREME") == 0)
			{info.driveLevel = DriveLevel.Extreme;}

			if(node.SelectSingleNode("OpenTrack") != null)
			{info.openTrack = node.SelectSingleNode("OpenTrack").InnerText;}
			
			info.sprite = node.SelectSingleNode("Sprite").InnerText;
			// float.Parse uses the current culture, so the decimal separator expected in these
			// values follows the device locale.
			info.mission1 = float.Parse(node.SelectSingleNode("Mission1").InnerText);
			info.mission2 = float.Parse(node.SelectSingleNode("Mission2").InnerText);
			info.mission3 = float.Parse(node.SelectSingleNode("Mission3").InnerText);
			info.mission4 = float.Parse(node.SelectSingleNode("Mission4").InnerText);

			kTrackInfoList.Add(info);
		}
	}
	
	/// <summary>
	/// Cars are loaded before tracks. An exception in either loader stops Load, leaving whatever
	/// entries were appended before it.
	/// </summary>
	public static void Load()
	{
		CarXmlLoad("Car");
		TrackXmlLoad("Track");
	}
}
