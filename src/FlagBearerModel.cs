/*
 * Holds the flag bearer data: the ghost runs per mountain and medal, the medal time thresholds,
 * and the rider and yak looks per world and medal. Constructing an instance fills the static Skins
 * and Records, so until then GetFlagBearerTime returns 0 and GetSkin(int, World) has no dictionary
 * to read. Load starts a coroutine that reads the three medal text assets for a mountain and hands
 * them to a FlagBearerLoader. It polls the loader until it is done, then takes
 * FlagBearerLoader.FlagBearers as the new FlagBearers. ON_LOAD_START and ON_LOAD_END frame that
 * load.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

	public class FlagBearerModel
	{
		private const string ROOT = "Assets/Resources/flagbearers/";

		/// <summary>
		/// Replaced as a whole by the loader's static dictionary, both in the constructor and after
		/// each load.
		/// </summary>
		private static Dictionary<Mountain, Dictionary<Medal, GhostData>> FlagBearers;
		private static Dictionary<World, Dictionary<Medal, FlagbearerSkin>> Skins;

		/// <summary>
		/// Finish times per mountain and medal, where lower is better.
		/// </summary>
		private static Dictionary<Mountain, Dictionary<Medal, float>> Records;

        /// <summary>
        /// The skins and records are rebuilt on every construction, which replaces the previous
        /// static dictionaries.
        /// </summary>
        public FlagBearerModel()
        {
            FlagBearers = FlagBearerLoader.FlagBearers;
            AddSkins();
            AddRecords();
        }

		public static Signal ON_LOAD_START = new Signal();
		public static Signal ON_LOAD_END = new Signal();
        
        /// <summary>
        /// Returns at once; callers learn that data is ready through ON_LOAD_END or HasLoadedData.
        /// </summary>
        public static void Load(Mountain m)
		{
			Coroutiner.StartCoroutine(LoadAsync(m));
		}

		public static IEnumerator LoadAsync(Mountain m)
		{
			ON_LOAD_START.Dispatch();

			List<TextAsset> assets = new List<TextAsset>();
			
			// Names are built as flagbearers/<mountain>_<medal> in lower case, so Mountain.Eagle
			// gives "flagbearers/eagle_bronze". If an asset is missing, Resources.Load returns
			// null and the loop below throws on asset.name.
			assets.Add (Resources.Load<TextAsset>("flagbearers/" + m.ToString().ToLower() + "_" + Medal.Bronze.ToString().ToLower()));
			assets.Add (Resources.Load<TextAsset>("flagbearers/" + m.ToString().ToLower() + "_" + Medal.Silver.ToString().ToLower()));
			assets.Add (Resources.Load<TextAsset>("flagbearers/" + m.ToString().ToLower() + "_" + Medal.Gold.ToString().ToLower()));

			Dictionary<string, string> strings = new Dictionary<string, string>();
			
			foreach(TextAsset asset in assets)
			{
				// Keyed by asset name; Add throws on a duplicate name, which the three different
				// medal suffixes avoid.
				strings.Add(asset.name, asset.text);
			}

			FlagBearerLoader loader = new FlagBearerLoader();
			loader.inData = strings;
			loader.Start();

			// Waits here until the loader reports IsDone, so FlagBearers is read only after the
			// loader has finished.
			yield return Coroutiner.StartCoroutine(Process(loader));

			FlagBearers = FlagBearerLoader.FlagBearers;

			// Dispatched before the loader's input is released, so listeners already see the new
			// FlagBearers.
			ON_LOAD_END.Dispatch();

			loader.inData = null;
			loader = null;
		}

		/// <summary>
		/// Polls once per frame until the loader finishes; it never times out.
		/// </summary>
		public static IEnumerator Process(FlagBearerLoader loader)
		{
            while(!loader.IsDone)
            {
                yield return null;
            }
		}

		/// <summary>
		/// For every mountain listed here, Gold is below Silver and Silver is below Bronze; for
		/// example, Eagle has 44.3808, 51.061 and 55.3211. GetMedalFromTime relies on that order. A
		/// mountain that is not listed makes GetFlagBearerTime throw KeyNotFoundException.
		/// </summary>
		private static void AddRecords()
		{
			Records = new Dictionary<Mountain, Dictionary<Medal, float>>();

			Records.Add(Mountain.Tutorial, new Dictionary<Medal, float>());
			AddRecord(Mountain.Tutorial, Medal.Bronze, 62.6612f);		AddRecord(Mountain.Tutorial, Medal.Silver, 54.5011f);		AddRecord(Mountain.Tutorial, Medal.Gold, 47.2409f);

			Records.Add(Mountain.Eagle, new Dictionary<Medal, float>());
			AddRecord(Mountain.Eagle, Medal.Bronze, 55.3211f);		AddRecord(Mountain.Eagle, Medal.Silver, 51.061f);		AddRecord(Mountain.Eagle, Medal.Gold, 44.3808f);
			
			Records.Add(Mountain.Elk, new Dictionary<Medal, float>());
			AddRecord(Mountain.Elk, Medal.Bronze, 39.2007f);		AddRecord(Mountain.Elk, Medal.Silver, 34.3606f);		AddRecord(Mountain.Elk, Medal.Gold, 31.2805f);
			
			Records.Add(Mountain.Tiger, new Dictionary<Medal, float>());
			AddRecord(Mountain.Tiger, Medal.Bronze, 55.6611f);		AddRecord(Mountain.Tiger, Medal.Silver, 50.361f);		AddRecord(Mountain.Tiger, Medal.Gold, 42.4208f);
			
			Records.Add(Mountain.Dragon, new Dictionary<Medal, float>());
			AddRecord(Mountain.Dragon, Medal.Bronze, 62.4812f);		AddRecord(Mountain.Dragon, Medal.Silver, 56.2011f);		AddRecord(Mountain.Dragon, Medal.Gold, 53.581f);

			Records.Add(Mountain.Fox, new Dictionary<Medal, float>());
			AddRecord(Mountain.Fox, Medal.Bronze, 81.6383f);		AddRecord(Mountain.Fox, Medal.Silver, 74.8195f);		AddRecord(Mountain.Fox, Medal.Gold, 71.56f);
			
			Records.Add(Mountain.Owl, new Dictionary<Medal, float>());
			AddRecord(Mountain.Owl, Medal.Bronze, 46.9009f);		AddRecord(Mountain.Owl, Medal.Silver, 42.3008f);		AddRecord(Mountain.Owl, Medal.Gold, 39.5007f);
			
			Records.Add(Mountain.Wolf, new Dictionary<Medal, float>());
			AddRecord(Mountain.Wolf, Medal.Bronze, 81.2184f);		AddRecord(Mountain.Wolf, Medal.Silver, 75.3794f);		AddRecord(Mountain.Wolf, Medal.Gold, 72.1199f);
			
			Records.Add(Mountain.Bear, new Dictionary<Medal, float>());
			AddRecord(Mountain.Bear, Medal.Bronze, 54.5611f);		AddRecord(Mountain.Bear, Medal.Silver, 52.501f);		AddRecord(Mountain.Bear, Medal.Gold, 50.141f);

			Records.Add(Mountain.Scarab, new Dictionary<Medal, float>());
			AddRecord(Mountain.Scarab, Medal.Bronze, 74.0596f);		AddRecord(Mountain.Scarab, Medal.Silver, 72.8798f);		AddRecord(Mountain.Scarab, Medal.Gold, 69.7003f);
			
			Records.Add(Mountain.Scorpion, new Dictionary<Medal, float>());
			AddRecord(Mountain.Scorpion, Medal.Bronze, 92.7165f);		AddRecord(Mountain.Scorpion, Medal.Silver, 83.1181f);		AddRecord(Mountain.Scorpion, Medal.Gold, 79.1187f);
			
			Records.Add(Mountain.Spider, new Dictionary<Medal, float>());
			AddRecord(Mountain.Spider, Medal.Bronze, 67.3407f);		AddRecord(Mountain.Spider, Medal.Silver, 65.3611f);		AddRecord(Mountain.Spider, Medal.Gold, 63.9413f);
			
			Records.Add(Mountain.Jackal, new Dictionary<Medal, float>());
			AddRecord(Mountain.Jackal, Medal.Bronze, 91.5566f);		AddRecord(Mountain.Jackal, Medal.Silver, 83.698f);		AddRecord(Mountain.Jackal, Medal.Gold, 76.7391f);
			
			Records.Add(Mountain.Gecko, new Dictionary<Medal, float>());
			AddRecord(Mountain.Gecko, Medal.Bronze, 64.6212f);		AddRecord(Mountain.Gecko, Medal.Silver, 63.2613f);		AddRecord(Mountain.Gecko, Medal.Gold, 59.8412f);

			Records.Add(Mountain.Snake, new Dictionary<Medal, float>());
			AddRecord(Mountain.Snake, Medal.Bronze, 68.3205f);		AddRecord(Mountain.Snake, Medal.Silver, 64.0813f);		AddRecord(Mountain.Snake, Medal.Gold, 61.8012f);
			
			Records.Add(Mountain.Raptor, new Dictionary<Medal, float>());
			AddRecord(Mountain.Raptor, Medal.Bronze, 53.781f);		AddRecord(Mountain.Raptor, Medal.Silver, 50.821f);		AddRecord(Mountain.Raptor, Medal.Gold, 48.0209f);
			
			Records.Add(Mountain.Rex, new Dictionary<Medal, float>());
			AddRecord(Mountain.Rex, Medal.Bronze, 106.734f);		AddRecord(Mountain.Rex, Medal.Silver, 98.1355f);		AddRecord(Mountain.Rex, Medal.Gold, 95.9559f);
		}

		/// <summary>
		/// The mountain's inner dictionary must be added first; the indexer overwrites any earlier
		/// time for the medal.
		/// </summary>
		private static void AddRecord(Mountain m, Medal med, float r)
		{
			Records[m][med] = r;
		}

		/// <summary>
		/// Thresholds are checked from best to worst, and the first one the time meets wins. On
		/// Eagle, 50.0 fails Gold at 44.3808 but meets Silver at 51.061, so the result is Silver;
		/// 60.0 meets none and gives Finished. A time of 0 or below gives None. Before Records
		/// exists, every threshold is 0, so any positive time gives Finished.
		/// </summary>
		public static Medal GetMedalFromTime(Mountain mountain, float time)
		{
			if(time != 0 && time <= GetFlagBearerTime(mountain, Medal.Gold))
			{
				return Medal.Gold;
			}
			if(time != 0 && time <= GetFlagBearerTime(mountain, Medal.Silver))
			{
				return Medal.Silver;
			}
			if(time != 0 && time <= GetFlagBearerTime(mountain, Medal.Bronze))
			{
				return Medal.Bronze;
			}
			if(time > 0)
			{
				return Medal.Finished;
			}
			return Medal.None;
		}
		
		/// <summary>
		/// Four worlds times three medals make twelve skins. Add throws on a repeated key, so this
		/// only works on the fresh dictionary created above.
		/// </summary>
		private void AddSkins()
		{
			Skins = new Dictionary<World, Dictionary<Medal, FlagbearerSkin>>();
			
			Skins.Add(World.Grass, new Dictionary<Medal, FlagbearerSkin>());
			Skins[World.Grass].Add(Medal.Gold, new FlagbearerSkin(GetSkin(World.Grass, Medal.Gold), GetColors(World.Grass, Medal.Gold)));
			Skins[World.Grass].Add(Medal.Silver, new FlagbearerSkin(GetSkin(World.Grass, Medal.Silver), GetColors(World.Grass, Medal.Silver)));
			Skins[World.Grass].Add(Medal.Bronze, new FlagbearerSkin(GetSkin(World.Grass, Medal.Bronze), GetColors(World.Grass, Medal.Bronze)));
			
			Skins.Add(World.Snow, new Dictionary<Medal, FlagbearerSkin>());
			Skins[World.Snow].Add(Medal.Gold, new FlagbearerSkin(GetSkin(World.Snow, Medal.Gold), GetColors(World.Snow, Medal.Gold)));
			Skins[World.Snow].Add(Medal.Silver, new FlagbearerSkin(GetSkin(World.Snow, Medal.Silver), GetColors(World.Snow, Medal.Silver)));
			Skins[World.Snow].Add(Medal.Bronze, new FlagbearerSkin(GetSkin(World.Snow, Medal.Bronze), GetColors(World.Snow, Medal.Bronze)));
			
			Skins.Add(World.Sand, new Dictionary<Medal, FlagbearerSkin>());
			Skins[World.Sand].Add(Medal.Gold, new FlagbearerSkin(GetSkin(World.Sand, Medal.Gold), GetColors(World.Sand, Medal.Gold)));
			Skins[World.Sand].Add(Medal.Silver, new FlagbearerSkin(GetSkin(World.Sand, Medal.Silver), GetColors(World.Sand, Medal.Silver)));
			Skins[World.Sand].Add(Medal.Bronze, new FlagbearerSkin(GetSkin(World.Sand, Medal.Bronze), GetColors(World.Sand, Medal.Bronze)));
			
			Skins.Add(World.Magma, new Dictionary<Medal, FlagbearerSkin>());
			Skins[World.Magma].Add(Medal.Gold, new FlagbearerSkin(GetSkin(World.Magma, Medal.Gold), GetColors(World.Magma, Medal.Gold)));
			Skins[World.Magma].Add(Medal.Silver, new FlagbearerSkin(GetSkin(World.Magma, Medal.Silver), GetColors(World.Magma, Medal.Silver)));
			Skins[World.Magma].Add(Medal.Bronze, new FlagbearerSkin(GetSkin(World.Magma, Medal.Bronze), GetColors(World.Magma, Medal.Bronze)));
		}
		
		/// <summary>
		/// Maps Spine slot names to attachment names built from the world, so World.Snow gives
		/// "snow_hair" and so on. The paired slots ending in 2 reuse the attachment of their first
		/// slot. The hat is set only for Sand and Snow. The flag is "flag_grass" followed by the
		/// medal for every world, for example "flag_grassgold". For Magma, ten slots are then set
		/// to null. Null values stay as entries, so every slot key is present.
		/// </summary>
		private Dictionary<string, string> GetSkin(World W, Medal M)
		{
			Dictionary<string, string> skin = new Dictionary<string, string>();
			string wString = W.ToString().ToLower();
			string mString = M.ToString().ToLower();
			
			if(W == World.Sand || W == World.Snow)
			{
				skin.Add ("slot_rider_hat", wString + "_hat");
			}else{
				skin.Add ("slot_rider_hat", null);
			}
			skin.Add ("slot_rider_hair", wString + "_hair");
			skin.Add ("slot_rider_eyebrow", wString + "_eyebrow");
			skin.Add ("slot_rider_eye", wString + "_eye");
			skin.Add ("slot_rider_nose", wString + "_nose");
			skin.Add ("slot_rider_beard", wString + "_beard");
			skin.Add ("slot_rider_top", wString + "_top");
			skin.Add ("slot_rider_belt", wString + "_belt");
			skin.Add ("slot_rider_bicepcloth", wString + "_bicepcloth");
			skin.Add ("slot_rider_forecloth", wString + "_forecloth");
			skin.Add ("slot_rider_bicepcloth2", wString + "_bicepcloth");
			skin.Add ("slot_rider_forecloth2", wString + "_forecloth");
			skin.Add ("slot_rider_crotch", wString + "_crotch");
			skin.Add ("slot_rider_thighcloth", wString + "_thighcloth");
			skin.Add ("slot_rider_shincloth", wString + "_shincloth");
			skin.Add ("slot_rider_boot", wString + "_boot");
			skin.Add ("slot_rider_thighcloth2", wString + "_thighcloth");
			skin.Add ("slot_rider_shincloth2", wString + "_shincloth");
			skin.Add ("slot_rider_boot2", wString + "_boot");
			skin.Add ("slot_flag", "flag_grass" + mString);
			
			if(W == World.Magma)
			{
				skin["slot_rider_beard"] = null;
				skin["slot_rider_top"] = null;
				skin["slot_rider_bicepcloth"] = null;
				skin["slot_rider_bicepcloth2"] = null;
				skin["slot_rider_forecloth"] = null;
				skin["slot_rider_forecloth2"] = null;
				skin["slot_rider_thighcloth"] = null;
				skin["slot_rider_thighcloth2"] = null;
				skin["slot_rider_boot"] = null;
				skin["slot_rider_boot2"] = null;
			}
			
			return skin;
		}
		
		/// <summary>
		/// Player skin colour is the same for Grass, Snow and Sand and differs only for Magma. Hair
		/// and bones are fixed. Fur follows the medal, so a medal other than Bronze, Silver or Gold
		/// adds no YakFur entry. Three-argument colours have alpha 1.
		/// </summary>
		private Dictionary<YakSkinItemClass, Color> GetColors(World world, Medal medal)
		{
			Dictionary<YakSkinItemClass, Color> cols = new Dictionary<YakSkinItemClass, Color>();
			
			if(world == World.Grass)
			{
				cols.Add (YakSkinItemClass.PlayerSkin, new Color(0.92f, 0.65f, 0.43f));
			}else if(world == World.Snow)
			{
				cols.Add (YakSkinItemClass.PlayerSkin, new Color(0.92f, 0.65f, 0.43f));
			}else if(world == World.Sand)
			{
				cols.Add (YakSkinItemClass.PlayerSkin, new Color(0.92f, 0.65f, 0.43f));
			}else if(world == World.Magma)
			{
				cols.Add (YakSkinItemClass.PlayerSkin, new Color(0.73f, 0.38f, 0.37f));
			}
			
			cols.Add (YakSkinItemClass.PlayerHair, new Color(1f, 1f, 1f, 1f));
			cols.Add (YakSkinItemClass.YakBones, new Color(0.87f, 0.66f, 0.41f));
			
			if(medal == Medal.Bronze)
			{
				cols.Add (YakSkinItemClass.YakFur, new Color(0.98f, 0.49f, 0.16f));
			}else if(medal == Medal.Silver)
			{
				cols.Add (YakSkinItemClass.YakFur, new Color(0.46f, 0.63f, 0.70f));
			}else if(medal == Medal.Gold)
			{
				cols.Add (YakSkinItemClass.YakFur, new Color(0.93f, 0.83f, 0.20f));
			}
			
			return cols;
		}
		
		private static string GetRawData(string filename)
		{
			// The "as" cast gives null for a missing or non-text asset, and then reading .text
			// throws.
			TextAsset asset = Resources.Load("flagbearers/" + filename) as TextAsset;
			return asset.text;
		}
		
		/// <summary>
		/// Throws KeyNotFoundException if the mountain has not been loaded; HasLoadedData tells
		/// whether it has.
		/// </summary>
		public static GhostData GetFlagBearerData(Mountain mountain, Medal medal)
		{
            return FlagBearers[mountain][medal];
		}

		/// <summary>
		/// True once the mountain's flag bearers have been loaded.
		/// </summary>
		public static bool HasLoadedData(Mountain mountain)
		{
			return FlagBearers != null && FlagBearers.ContainsKey(mountain);
		}

		public static float GetFlagBearerTime(Mountain mountain, Medal medal)
		{
			// Records stays null until a FlagBearerModel is constructed.
			if(Records == null)
			{
				return 0;
			}

			return Records[mountain][medal];
		}
		
		/// <summary>
		/// Ids -1, -2 and -3 select Gold, Silver and Bronze; any other id, such as 5 or 0, falls
		/// back to Bronze.
		/// </summary>
		public static FlagbearerSkin GetSkin(int id, World world)
		{
			Medal m;
			
			switch(id)
			{
			case -1:
			m = Medal.Gold;
				break;
			case -2:
			m = Medal.Silver;
				break;
			case -3:
			m = Medal.Bronze;
				break;
			default:
			m = Medal.Bronze;
				break;
			}
			
			return Skins[world][m];
		}
	}
