/*
 * Stores the story dialogue as scenes of speaker-and-key lines and plays them one line at a time
 * on a shared UI pattern. Init must run first: it builds the fixed scene list and the per-DLC
 * tables, finds the pattern's widgets under the object tagged StoryPattern, and picks garage or
 * race mode. MakeStoryScene caches one sprite per speaker and shows the first line, each NextStep
 * shows the next, and after the last one EndCurrentScene hides the pattern and runs the end
 * handler. CheckDLCStory turns DLC table rows into ordinary scenes that go through that same path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A named run of dialogue lines played in array order; MakeStoryScene reads Entries[0] at once, so
/// every scene needs at least one entry.
/// </summary>
public class StoryScene {
	public StorySceneE Name;
	public StoryEntry[] Entries;

	public  StoryScene(StorySceneE _name, StoryEntry[] _entries) {
		Name = _name;
		Entries = _entries;
	}
}

/// <summary>
/// One spoken line: the speaker and the localization key of its phrase; the speaker's enum name
/// also picks the sprite resource and, when it contains "Phone", the phone frame.
/// </summary>
public class StoryEntry {
	public CharactersE Character;
	public string LocalizID;

	public  StoryEntry(CharactersE _ch, string _loc_id) {
		Character = _ch;
		LocalizID = _loc_id;
	}
}

//-----------------------------------------------------------------------/-----------------------------------------------------------------

public class DLC_StoryScene {
	/// <summary>
	/// CheckDLCStory matches this against the race count it receives plus one, so RaceNumber 1
	/// plays when the count passed in is 0.
	/// </summary>
	public int RaceNumber;
	public DLC_StorySceneType Type;
}

/// <summary>
/// One speaker says every line; only the line count is kept, and CheckDLCStory builds the
/// localization keys from the DLC name, race number and line index.
/// </summary>
public class DLC_SimpleStoryScene : DLC_StoryScene {
	public CharactersE Character;
	public int EntriesCount;

	public DLC_SimpleStoryScene(int _race_n, CharactersE _ch, int _entriesc) {
		RaceNumber = _race_n;
		Character = _ch;
		EntriesCount = _entriesc;
		Type = DLC_StorySceneType.Normal;
	}
}

/// <summary>
/// A mixed cast stored as explicit entries, whose keys are used as written rather than generated.
/// </summary>
public class DLC_ExtendedStoryScene : DLC_StoryScene {
	public StoryEntry[] Entries;

	public DLC_ExtendedStoryScene(int _race_n, StoryEntry[] _entries) {
		RaceNumber = _race_n;
		Entries = _entries;
		Type = DLC_StorySceneType.Extended;
	}
}

//-----------------------------------------------------------------------/-----------------------------------------------------------------

public class StoryDatabase : MonoBehaviour {

	//storyline DB
	public List<StoryScene> Scenes;
	//DLC storylines storage
	private Dictionary<DLCEnum, DLC_StoryScene[]> DLC_Scenes;

	//story pattern
	GameObject StoryPatternGO;
	/// <summary>
	/// Two photo frames; FillStoryEntry leaves exactly one active, the phone frame when the
	/// speaker's enum name contains "Phone".
	/// </summary>
	RectTransform PhotoNormal;
	RectTransform PhotoInPhone;
	Text ChNameLabel;
	Text PhraseLabel;
	Text ContinueButtonLabel;

	//story in process data
	Dictionary<CharactersE, Sprite> CurrentSceneSprites;
	/// <summary>
	/// Set by MakeStoryScene and cleared by EndCurrentScene, so it is null between scenes and
	/// NextStep must only run while a scene plays.
	/// </summary>
	StoryScene CurrentScene;
	int CurrentSceneEntry;
	/// <summary>
	/// Optional callback run once by EndCurrentScene after the pattern is hidden.
	/// </summary>
	System.Action CurrentSceneEndHandler;

	//garage/race mode
	bool GarageMode;
	/// <summary>
	/// Init looks up only the one matching GarageMode and leaves the other null, which is why every
	/// use below is guarded by GarageMode.
	/// </summary>
	UIController GarageUI;
	UIWrapController RaceUI;

	/// <summary>
	/// Must run before any other method here; each call rebuilds both tables from scratch and fixes
	/// the mode until it runs again.
	/// </summary>
	public void Init() {
		//DB
		Scenes = new List<StoryScene>(new StoryScene[] {
			new StoryScene(StorySceneE.IntroScene, new StoryEntry[] {
				new StoryEntry(CharactersE.Wild, "IntroScenePart1_Wild_1"),
				new StoryEntry(CharactersE.Wild, "IntroScenePart1_Wild_2"),
				new StoryEntry(CharactersE.Wild, "IntroScenePart1_Wild_3"),
				new StoryEntry(CharactersE.Wild, "IntroScenePart1_Wild_4"),
				new StoryEntry(CharactersE.Wild, "IntroScenePart1_Wild_5"),
			}),
			new StoryScene(StorySceneE.Before1Race, new StoryEntry[] {
				new StoryEntry(CharactersE.Kachelya, "BeforeFirstRace_Kachelya_1"),
				new StoryEntry(CharactersE.Kachelya, "BeforeFirstRace_Kachelya_2"),
				new StoryEntry(CharactersE.Kachelya, "BeforeFirstRace_Kachelya_3"),
				new StoryEntry(CharactersE.Liya, "BeforeSecondRace_Liya_1"),
				new StoryEntry(CharactersE.Liya, "BeforeSecondRace_Liya_2"),
				new StoryEntry(CharactersE.Blind, "BeforeSecondRace_Blind_1"),
				new StoryEntry(CharactersE.Blind, "BeforeSecondRace_Blind_2"),
				new StoryEntry(CharactersE.Kachelya, "BeforeSecondRace_Kachelya_1"),
				new StoryEntry(CharactersE.Blind, "BeforeSecondRace_Blind_3"),
				new StoryEntry(CharactersE.Blind, "BeforeSecondRace_Blind_4"),
				new StoryEntry(CharactersE.Kachelya, "BeforeSecondRace_Kachelya_2"),
				new StoryEntry(CharactersE.Liya, "BeforeSecondRace_Liya_3"),
			}),

			new StoryScene(StorySceneE.After1RaceWithoutTrouble, new StoryEntry[] {
				new StoryEntry(CharactersE.Blind, "AfterSecondRace_Blind_1"),
				new StoryEntry(CharactersE.Liya, "AfterSecondRace_Liya_1"),
			}),
			new StoryScene(StorySceneE.After1RaceWithTrouble, new StoryEntry[] {
				new StoryEntry(CharactersE.Kachelya, "AfterSecondRace_Kachelya_1"),
				new StoryEntry(CharactersE.Blind, "AfterSecondRace_Blind_1"),
				new StoryEntry(CharactersE.Liya, "AfterSecondRace_Liya_1"),
			}),
			new StoryScene(StorySceneE.After1RaceInGarage, new StoryEntry[] {
				new StoryEntry(CharactersE.WildPhone, "AfterSecondRaceInGarage_WildPhone_1"),
				new StoryEntry(CharactersE.WildPhone, "AfterSecondRaceInGarage_WildPhone_2"),
				new StoryEntry(CharactersE.KachelyaPhone, "AfterSecondRaceInGarage_KachelyaPhone_1"),
				new StoryEntry(CharactersE.KachelyaPhone, "AfterSecondRaceInGarage_KachelyaPhone_2"),
			}),
			new StoryScene(StorySceneE.After2Race, new StoryEntry[] {
				new StoryEntry(CharactersE.Ksyuha, "AfterThirdRace_Ksyuha_1"),
				new StoryEntry(CharactersE.Ksyuha, "AfterThirdRace_Ksyuha_2"),
			}),
			new StoryScene(StorySceneE.After2RaceInGarage, new StoryEntry[] {
				new StoryEntry(CharactersE.Reference, "AfterThirdRaceInGarage_Tutorial_1"),
				new StoryEntry(CharactersE.Reference, "AfterThirdRaceInGarage_Tutorial_2"),
			}),

			new StoryScene(StorySceneE.Level2, new StoryEntry[] {
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel2_BlindPhone_1"),
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel2_BlindPhone_2"),
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel2_BlindPhone_3"),
			}),
			new StoryScene(StorySceneE.Level3, new StoryEntry[] {
				new StoryEntry(CharactersE.WildPhone, "StoryLevel3_WildPhone_1"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel3_WildPhone_2"),
			}),
			new StoryScene(StorySceneE.Level4, new StoryEntry[] {
				new StoryEntry(CharactersE.KachelyaPhone, "StoryLevel4_KachelyaPhone_1"),
				new StoryEntry(CharactersE.KachelyaPhone, "StoryLevel4_KachelyaPhone_2"),
				new StoryEntry(CharactersE.KachelyaPhone, "StoryLevel4_KachelyaPhone_3"),
			}),
			new StoryScene(StorySceneE.Level5, new StoryEntry[] {
				new StoryEntry(CharactersE.LiyaPhone, "StoryLevel5_LiyaPhone_1"),
				new StoryEntry(CharactersE.LiyaPhone, "StoryLevel5_LiyaPhone_2"),
				new StoryEntry(CharactersE.LiyaPhone, "StoryLevel5_LiyaPhone_3"),
			}),
			new StoryScene(StorySceneE.Level6, new StoryEntry[] {
				new StoryEntry(CharactersE.Liya, "StoryLevel6_Liya_1"),
				new StoryEntry(CharactersE.Liya, "StoryLevel6_Liya_2"),
				new StoryEntry(CharactersE.Liya, "StoryLevel6_Liya_3"),
			}),
			new StoryScene(StorySceneE.Level7, new StoryEntry[] {
				new StoryEntry(CharactersE.KachelyaPhone, "StoryLevel7_KachelyaPhone_1"),
				new StoryEntry(CharactersE.KachelyaPhone, "StoryLevel7_KachelyaPhone_2"),
			}),
			new StoryScene(StorySceneE.Level8, new StoryEntry[] {
				new StoryEntry(CharactersE.WildPhone, "StoryLevel8_WildPhone_1"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel8_WildPhone_2"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel8_WildPhone_3"),
			}),
			new StoryScene(StorySceneE.Level9, new StoryEntry[] {
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel9_BlindPhone_1"),
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel9_BlindPhone_2"),
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel9_BlindPhone_3"),
				new StoryEntry(CharactersE.BlindPhone, "StoryLevel9_BlindPhone_4"),
			}),
			new StoryScene(StorySceneE.Level9AfterRace, new StoryEntry[] {
				new StoryEntry(CharactersE.Blind, "StoryLevel9AfterRace_Blind_1"),
				new StoryEntry(CharactersE.Liya, "StoryLevel9AfterRace_Liya_1"),
				new StoryEntry(CharactersE.Blind, "StoryLevel9AfterRace_Blind_2"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel9AfterRace_WildPhone_1"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel9AfterRace_WildPhone_2"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel9AfterRace_WildPhone_3"),
				new StoryEntry(CharactersE.WildPhone, "StoryLevel9AfterRace_WildPhone_4"),
			}),
		});

		//DLC
		DLC_Scenes = new Dictionary<DLCEnum, DLC_StoryScene[]>();
		// A race with no scene in its DLC's array gets no DLC story; CheckDLCStory takes the first
		// matching RaceNumber, so a repeated race number only ever yields its first scene.
		DLC_StoryScene[] Europe = new DLC_StoryScene[] {
			new DLC_SimpleStoryScene(1, CharactersE.UnknownPhone, 5),
			new DLC_SimpleStoryScene(4, CharactersE.Unknown, 1),
			new DLC_SimpleStoryScene(7, CharactersE.Getea, 3),
			new DLC_SimpleStoryScene(12, CharactersE.Unknown, 1),
			new DLC_SimpleStoryScene(15, CharactersE.GeteaPhone, 3),
			new DLC_SimpleStoryScene(16, CharactersE.Unknown, 3),
			new DLC_SimpleStoryScene(20, CharactersE.GeteaPhone, 2),
			new DLC_SimpleStoryScene(21, CharactersE.Unknown, 4),
		};
		DLC_StoryScene[] Japan = new DLC_StoryScene[] {
			new DLC_SimpleStoryScene(1, CharactersE.Slavik, 4),
			new DLC_SimpleStoryScene(2, CharactersE.Slavik, 1),
			new DLC_SimpleStoryScene(3, CharactersE.Anya, 4),
			new DLC_SimpleStoryScene(5, CharactersE.Slavik, 2),
			new DLC_SimpleStoryScene(10, CharactersE.Slavik, 2),
			new DLC_SimpleStoryScene(15, CharactersE.Kachelya, 3),
			new DLC_SimpleStoryScene(18, CharactersE.Slavik, 3),
			new DLC_SimpleStoryScene(19, CharactersE.Anya, 4),
			new DLC_SimpleStoryScene(20, CharactersE.Kachelya, 4),
			new DLC_SimpleStoryScene(23, CharactersE.Wild, 4),
			new DLC_SimpleStoryScene(26, CharactersE.Anya, 2),
			new DLC_SimpleStoryScene(30, CharactersE.Slavik, 4),
		};
		DLC_StoryScene[] USA = new DLC_StoryScene[] {
			new DLC_SimpleStoryScene(1, CharactersE.Kachelya, 3),
			new DLC_SimpleStoryScene(2, CharactersE.Kachelya, 4),
			new DLC_SimpleStoryScene(5, CharactersE.Kachelya, 3),
			new DLC_ExtendedStoryScene(10, new StoryEntry[] {
				new StoryEntry(CharactersE.Kachelya, "DLC_USA_Race10_1_Kachelya"),
				new StoryEntry(CharactersE.Lucy, "DLC_USA_Race10_2_Lucy"),
				new StoryEntry(CharactersE.Kachelya, "DLC_USA_Race10_3_Kachelya"),
				new StoryEntry(CharactersE.Lucy, "DLC_USA_Race10_4_Lucy"),
				new StoryEntry(CharactersE.Kachelya, "DLC_USA_Race10_5_Kachelya"),
				new StoryEntry(CharactersE.Kachelya, "DLC_USA_Race10_6_Kachelya"),
			}),
			new DLC_SimpleStoryScene(11, CharactersE.Kachelya, 2),
			new DLC_SimpleStoryScene(15, CharactersE.Lucy, 3),
			new DLC_SimpleStoryScene(18, CharactersE.Lucy, 4),
		};
		// Every DLCEnum value later passed to CheckDLCStory needs a key here, since the dictionary
		// indexer throws KeyNotFoundException for a missing one.
		DLC_Scenes.Add(DLCEnum.Japan, Japan);
		DLC_Scenes.Add(DLCEnum.Europe, Europe);
		DLC_Scenes.Add(DLCEnum.USA, USA);

		//pattern
		StoryPatternGO = GameObject.FindGameObjectWithTag("StoryPattern");
		// Transform.Find with a plain name searches direct children only, so these widgets must
		// sit right under the pattern, except the button label, which is found one level down
		// under Button.
		PhotoNormal = StoryPatternGO.transform.Find("PhotoNormal").GetComponent<RectTransform>();
		PhotoInPhone = StoryPatternGO.transform.Find("PhotoPhone").GetComponent<RectTransform>();
		ChNameLabel = StoryPatternGO.transform.Find("PersonName").GetComponent<Text>();
		PhraseLabel = StoryPatternGO.transform.Find("Text").GetComponent<Text>();
		ContinueButtonLabel = StoryPatternGO.transform.Find("Button").Find("Text").GetComponent<Text>();
		// Hidden until a story plays: MakeStoryScene shows it, EndCurrentScene hides it again.
		StoryPatternGO.SetActiveRecursively(false);

		//GarageMode determining
		GarageMode = Application.loadedLevel == 0;
		// Build index 0 counts as the garage; any other loaded level is treated as a race.
		if (GarageMode) {
			GarageUI = FindObjectOfType<UIController>();
		} else {
			RaceUI = FindObjectOfType<UIWrapController>();
		}
	}

	/// <summary>
	/// Builds a StoryScene for the race after _race_count, or null if the DLC has none. Example:
	/// Europe with _race_count 0 looks for RaceNumber 1, finds UnknownPhone with 5 lines, and
	/// returns entries keyed DLC_Europe_Race1_1 to DLC_Europe_Race1_5; with _race_count 1 there is
	/// no RaceNumber 2, so it returns null.
	/// </summary>
	public StoryScene CheckDLCStory(DLCEnum _dlc, int _race_count) {
		_race_count++;
		DLC_StoryScene[] arr = DLC_Scenes[_dlc];
		for (int i = 0, c = arr.Length; i < c; i++) {
			if (arr[i].RaceNumber == _race_count) {
				//found
				DLC_StoryScene find_scene = arr[i];

				if (find_scene.Type == DLC_StorySceneType.Extended) {
					// The stored entry array is handed over as is, not copied, so the returned
					// scene shares it with DLC_Scenes.
					return new StoryScene(StorySceneE.DLC, ((DLC_ExtendedStoryScene)find_scene).Entries);
				}

				List<StoryEntry> entries = new List<StoryEntry>();
				DLC_SimpleStoryScene simple_scene = (DLC_SimpleStoryScene)find_scene;
				for (int j = 0, entries_c = simple_scene.EntriesCount; j < entries_c; j++) {
					string loc_key = "DLC_" + _dlc.ToString() + "_Race" + _race_count.ToString() + "_" + (j + 1).ToString();
					entries.Add(new StoryEntry(simple_scene.Character, loc_key));
				}
				return new StoryScene(StorySceneE.DLC, entries.ToArray());
			}
		}

		// Callers must check for null before passing the result to MakeStoryScene, which reads its
		// Entries at once.
		return null;
	}

	/// <summary>
	/// Scenes.Find returns the first scene with this name, or null if none exists, so the name must
	/// be one of those built in Init.
	/// </summary>
	public void MakeStoryScene(StorySceneE _name, System.Action _end_handler = null) {
		MakeStoryScene(Scenes.Find((StoryScene _s) => _s.Name == _name), _end_handler);
	}

	/// <summary>
	/// Calling this while a scene is on screen replaces the scene, its sprites, its position and
	/// its end handler without running the old handler.
	/// </summary>
	public void MakeStoryScene(StoryScene _scene, System.Action _end_handler = null) {
		//switch on EngineSound
		if (!GarageMode) {
			// Located anew on each call, so a race level needs a RaceWrapController loaded.
			FindObjectOfType<RaceWrapController>().SetStateToEngineSource(true);
		}

		//close all open elements
		if (GarageMode) {
			GarageUI.PrepareUIToStoryScene();
		}

		//open pattern
		StoryPatternGO.SetActiveRecursively(true);

		//get sprites
		CurrentSceneSprites = new Dictionary<CharactersE, Sprite>();
		CurrentScene = _scene;
		// One sprite per distinct enum value: KachelyaPhone gives st "Kachelya" and resource path
		// "kachelya"; Kachelya and KachelyaPhone share that resource but get separate dictionary
		// keys.
		for (int i = 0; i < CurrentScene.Entries.Length; i ++) {
			StoryEntry en = CurrentScene.Entries[i];
			string st = en.Character.ToString();
			bool Phone = st.Contains("Phone");
			if (Phone) st = st.Replace("Phone", string.Empty);
			
			if (!CurrentSceneSprites.ContainsKey(en.Character)) {
				Debug.Log ("SCENE ENTRY LOAD " + st);
				//avoid adding doubles
				CurrentSceneSprites.Add(en.Character, (Sprite)Resources.Load(st.ToLower(), typeof(Sprite)));
			}
		}
		CurrentSceneEntry = 0;
		CurrentSceneEndHandler = _end_handler;

		//make entry
		FillStoryEntry(CurrentScene.Entries[CurrentSceneEntry]);
	}

	/// <summary>
	/// The "Phone" suffix is stripped to get the base name for Localiz and sets the phone flag. The
	/// sprite must already be cached by MakeStoryScene, so an entry from another scene throws
	/// KeyNotFoundException.
	/// </summary>
	void FillStoryEntry(StoryEntry _entry) {
		string st = _entry.Character.ToString();
		bool Phone = st.Contains("Phone");
		if (Phone) st = st.Replace("Phone", string.Empty);

		//character name
		ChNameLabel.text = Localiz.GetStoryCharacterName(st, Phone).ToUpper();

		//фраза
		PhraseLabel.text = Localiz.GetStoryPhrase(_entry.LocalizID).ToUpper();

		//picture
		Sprite sp = CurrentSceneSprites[_entry.Character];
		// Each branch switches the other frame off, so only one shows when consecutive speakers
		// alternate between phone and normal lines.
		if (Phone) {
			PhotoNormal.gameObject.SetActiveRecursively(false);
			PhotoInPhone.gameObject.SetActiveRecursively(true);
			PhotoInPhone.Find("Person").gameObject.GetComponent<Image>().sprite = sp;
		} else {
			PhotoInPhone.gameObject.SetActiveRecursively(false);
			PhotoNormal.gameObject.SetActiveRecursively(true);
			PhotoNormal.Find("Person").gameObject.GetComponent<Image>().sprite = sp;
		}

		ContinueButtonLabel.text = Localiz.Dict["ContinueButton"].ToUpper();
	}

	/// <summary>
	/// Called once per press of continue. Analytics go out only for scenes whose enum value is 8 or
	/// lower and report the entry being left, before the index moves: leaving the first IntroScene
	/// line sends step_IntroScene_0.
	/// </summary>
	public void NextStep() {
		int scenename_i = (int)CurrentScene.Name;
		if (scenename_i <= 8) {
			AnalyticsController.Instance.SendEvent("story", "step_" + CurrentScene.Name.ToString() + "_" + CurrentSceneEntry);
		}

		CurrentSceneEntry++;
		// Example with two entries: the first call moves the index to 1 and shows it, the second
		// reaches 2, which equals Length, and ends the scene.
		if (CurrentSceneEntry >= CurrentScene.Entries.Length) {
			//done
			EndCurrentScene();
		} else {
			//next step
			FillStoryEntry(CurrentScene.Entries[CurrentSceneEntry]);
		}
	}

	/// <summary>
	/// Order of steps: sound and garage UI are restored, the pattern is hidden, the handler runs,
	/// and then the state is cleared, unless the handler has started another scene.
	/// </summary>
	public void EndCurrentScene() {
		//switch off EngineSound
		if (!GarageMode) {
			FindObjectOfType<RaceWrapController>().SetStateToEngineSource(false);
		}

		//restore UI states
		if (GarageMode) {
			GarageUI.CloseStorySceneHandler();
		}

		//close pattern
		StoryPatternGO.SetActiveRecursively(false);

		//Handler
		Dictionary<CharactersE, Sprite> _ended_sprites = CurrentSceneSprites;
		// The handler may itself call MakeStoryScene, which installs a new sprite dictionary,
		// scene and handler; the dictionary saved above is what reveals that afterwards.
		if (CurrentSceneEndHandler != null) {
			CurrentSceneEndHandler();
		}

		//clean, unless the handler has started another scene (each scene gets its own sprites)
		if (CurrentSceneSprites != _ended_sprites) return;
		// Reached only when no new scene began, so the next scene's state is never wiped; after
		// this NextStep must wait for another MakeStoryScene.
		CurrentScene = null;
		CurrentSceneEndHandler = null;
		CurrentSceneSprites = null;
	}
}
