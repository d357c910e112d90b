/*
 * Runs a horizontal world-selection carousel built on an NGUI panel. Each frame, Update reads the
 * panel's clipRange.x and finds which of seven position bands it falls in. It grows the matching
 * world object toward scale 1.5, shrinks the rest toward 1, and raises only that world's flag. The
 * arrow handlers set the SpringPanel's target x to the stop next to the current band and re-enable
 * the spring so the panel slides there. The per-world handlers act only when their flag is up;
 * they store the chosen world and reset progress keys in PlayerPrefs, then swap this object for
 * the level HUD.
 */
using UnityEngine;

/// <summary>
/// The seven flags are the only state shared between methods: Update rewrites them and the world
/// handlers read them, so a handler sees whichever band was last matched.
/// </summary>
public class DragObjectsScript : MonoBehaviour {
	
	/// <summary>
	/// Update changes only the localScale of these objects, and it touches all seven whenever any
	/// band matches, so every one must be assigned.
	/// </summary>
	public GameObject Beach;
	public GameObject Desert;
	public GameObject Jungle;
	public GameObject Snow;
	public GameObject Volcano;
	public GameObject City;
	public GameObject Rugged;
	
	/// <summary>
	/// Each world handler enables this object after writing the chosen world into PlayerPrefs.
	/// </summary>
	public GameObject SelectedWorldLevelHUD;
	/// <summary>
	/// This object is shown again when Escape is pressed while the carousel is active.
	/// </summary>
	public GameObject MenuHUD;
	
	public GameObject GridObjCenterChild;
	/// <summary>
	/// Its clipRange.x alone decides the centred world in Update and in both arrow handlers; the
	/// bands run from Jungle at the low end (x &lt;= -348) to Rugged at the high end (x &gt;=
	/// 2250).
	/// </summary>
	public UIPanel gamepanel;
	/// <summary>
	/// The handlers write target through a fresh GetComponent call but start motion through this
	/// cached reference, which is the same component.
	/// </summary>
	SpringPanel SpPanel;
    /// <summary>
    /// All of these start false; once Update matches a band, exactly one is true, and in the gaps
    /// between bands they keep their last values.
    /// </summary>
    bool BeachButtonFlag;
    bool SnowButtonFlag;
    bool DesertButtonFlag;
    bool JungleButtonFlag;
    bool VolcanoButtonFlag;
    bool CityButtonFlag;
    bool RuggedButtonFlag;
   	UICenterOnChild centerchildRef;

	void Awake()
	{
		
	}

	void Start()
	{
		SpPanel = gamepanel.GetComponent<SpringPanel>();
		// 558.4688 is the stop Left_Arrow_Click uses when leaving the Snow band, so the panel
		// springs to the Jungle end on start.
		gamepanel.GetComponent<SpringPanel>().target.x = 558.4688f;
		// The SpringPanel moves toward target only while enabled and turns itself off on arrival,
		// which is why every handler enables it again after changing target.
		SpPanel.enabled = true;
		
	}


	void Update () 
	{
		// Deactivating this object also stops its Update, so the carousel stays frozen until
		// something re-enables it.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			MenuHUD.SetActive(true);
			gameObject.SetActive(false);
		}
		
		// The branches are tested in order and the bands do not touch; x between -348 and -70, 104
		// and 193, 661 and 800, 1204 and 1300, 1750 and 1800, or 2230 and 2250 matches nothing,
		// leaving scales and flags as they were for that frame.
		if(gamepanel.GetComponent<UIPanel>().clipRange.x <= -348f)
		{
			// MoveTowards steps each scale along a straight line by at most the given distance per
			// frame and never overshoots, so repeated frames settle exactly on the target.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			// Jungle grows at 2 units per second instead of 4. The distance from scale 1 to 1.5 on
			// all three axes is about 0.866, so Jungle takes roughly 0.43 s against about 0.22 s
			// for the other worlds.
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 2f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			
			// Raising this flag is what lets JungleWorldLevelsActive proceed while Jungle is
			// centred.
			BeachButtonFlag = false;
		    DesertButtonFlag = false;
		    JungleButtonFlag = true;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = false;
		    RuggedButtonFlag = false;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= -70f && gamepanel.GetComponent<UIPanel>().clipRange.x < 104)
		{
		    // The band from -70 up to 104 centres Snow.
		    Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f *Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
	        BeachButtonFlag = false;
		    DesertButtonFlag = false;
		    JungleButtonFlag = false;
		    SnowButtonFlag = true;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = false;
		    RuggedButtonFlag = false;
			
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 193f && gamepanel.GetComponent<UIPanel>().clipRange.x < 661)
		{
			// The band from 193 up to 661 centres Desert.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			BeachButtonFlag = false;
		    DesertButtonFlag = true;
		    JungleButtonFlag = false;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = false;
		    RuggedButtonFlag = false;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 800f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1204)
		{
			// The band from 800 up to 1204 centres Volcano.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			BeachButtonFlag = false;
		    DesertButtonFlag = false;
		    JungleButtonFlag = false;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = true;
		    CityButtonFlag = false;
		    RuggedButtonFlag = false;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1300f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1750)
		{
			// The band from 1300 up to 1750 centres Beach, the fifth band from the low end.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			BeachButtonFlag = true;
		    DesertButtonFlag = false;
		    JungleButtonFlag = false;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = false;
		    RuggedButtonFlag = false;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1800f && gamepanel.GetComponent<UIPanel>().clipRange.x < 2230)
		{
			// The band from 1800 up to 2230 centres City.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			BeachButtonFlag = false;
		    DesertButtonFlag = false;
		    JungleButtonFlag = false;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = true;
		    RuggedButtonFlag = false;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 2250f)
		{
			// The open-ended band from 2250 upward centres Rugged, the last world.
			Beach.transform.localScale = Vector3.MoveTowards(Beach.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Desert.transform.localScale = Vector3.MoveTowards(Desert.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Jungle.transform.localScale = Vector3.MoveTowards(Jungle.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Snow.transform.localScale = Vector3.MoveTowards(Snow.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Volcano.transform.localScale = Vector3.MoveTowards(Volcano.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			City.transform.localScale = Vector3.MoveTowards(City.transform.localScale, new Vector3(1f, 1f, 1f), 4f * Time.deltaTime);
			Rugged.transform.localScale = Vector3.MoveTowards(Rugged.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 4f * Time.deltaTime);
			BeachButtonFlag = false;
		    DesertButtonFlag = false;
		    JungleButtonFlag = false;
		    SnowButtonFlag = false;
		    VolcanoButtonFlag = false;
		    CityButtonFlag = false;
		    RuggedButtonFlag = true;
		}

	}
	
	
	void Right_Arrow_Click()
	{
		// Uses the same bands as Update and targets the next stop toward higher clipRange.x; the
		// spring target falls as clipRange.x rises, so Jungle's band leads to 58.46875, the Snow
		// stop. No branch covers Rugged's band or the gaps, so a click there does nothing.
		if(gamepanel.GetComponent<UIPanel>().clipRange.x <= -348f)
		{
			gamepanel.GetComponent<SpringPanel>().target.x = 58.46875f;
			SpPanel.enabled = true; 
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= -70f && gamepanel.GetComponent<UIPanel>().clipRange.x < 104)
		{
			// Moves from Snow to the Desert stop.
			gamepanel.GetComponent<SpringPanel>().target.x = -441.5313f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 193f && gamepanel.GetComponent<UIPanel>().clipRange.x < 661)
		{
			// Moves from Desert to the Volcano stop.
			gamepanel.GetComponent<SpringPanel>().target.x = -941.5234f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 800f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1204)
		{
			// Moves from Volcano to the Beach stop.
			gamepanel.GetComponent<SpringPanel>().target.x = -1441.531f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1300f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1750)
		{
			// Moves from Beach to the City stop. The stops up to here are 500 apart starting at
			// 558.4688; this step is 561.616 (from -1441.531 to -2003.147), and the next is 500
			// again.
			gamepanel.GetComponent<SpringPanel>().target.x = -2003.147f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1800f && gamepanel.GetComponent<UIPanel>().clipRange.x < 2230)
		{
			// Moves from City to the Rugged stop, the last one.
			gamepanel.GetComponent<SpringPanel>().target.x = -2503.147f;
			SpPanel.enabled = true;
		}
	}
	
	
	void Left_Arrow_Click()
	{
		// These bands start at the lower edge of the gap below the next band up (2230, 1750,
		// 1204), so a panel resting in the 2230–2250, 1750–1800 or 1204–1300 gaps still moves one
		// stop down. Nothing happens below -70, from 104 up to 193, or from 661 up to 800.
		if(gamepanel.GetComponent<UIPanel>().clipRange.x >= 2230f)
		{
			// Moves from Rugged, or the gap just below it, to -2003.158, within 0.011 of the City
			// stop Right_Arrow_Click uses.
			gamepanel.GetComponent<SpringPanel>().target.x = -2003.158f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1750f && gamepanel.GetComponent<UIPanel>().clipRange.x < 2230f)
		{
			// Covers City's band plus the 1750 to 1800 gap and springs one stop toward the low
			// end.
			gamepanel.GetComponent<SpringPanel>().target.x = -1503.16f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 1204f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1750)
		{
			// Covers Beach's band plus the 1204 to 1300 gap and springs one stop toward the low
			// end.
			gamepanel.GetComponent<SpringPanel>().target.x = -1003.15f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 800f && gamepanel.GetComponent<UIPanel>().clipRange.x < 1204)
		{
			// Moves from Volcano to -441.5313, the stop Right_Arrow_Click uses for Desert.
			gamepanel.GetComponent<SpringPanel>().target.x = -441.5313f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= 193f && gamepanel.GetComponent<UIPanel>().clipRange.x < 661)
		{
			// Moves from Desert to 58.46875, the Snow stop.
			gamepanel.GetComponent<SpringPanel>().target.x = 58.46875f;
			SpPanel.enabled = true;
		}
		else
		if (gamepanel.GetComponent<UIPanel>().clipRange.x >= -70f && gamepanel.GetComponent<UIPanel>().clipRange.x < 104)
		{
			// Moves from Snow to 558.4688, the Jungle stop also set in Start.
			gamepanel.GetComponent<SpringPanel>().target.x = 558.4688f;
			SpPanel.enabled = true;
		}
	}
	
	


 	/// <summary>
 	/// Acts only while BeachButtonFlag is up, so a call made while another world is centred does
 	/// nothing.
 	/// </summary>
 	void BeachWorldLevelsActive()
	{
		if(BeachButtonFlag)
		{
			 
			// SetActive(false) does not end this method, so the remaining lines still run after
			// the carousel hides.
			gameObject.SetActive(false);
			// The world keys follow band order from the low end: Jungle World1, Snow World2,
			// Desert World3, Volcano World4, Beach World5, City World6, Rugged World7.
			PlayerPrefs.SetString("worldName","World5");
			PlayerPrefs.SetInt("DieCounter",0);
			// Every world handler writes the same three values (DieCounter 0, _levelUnlock 1,
			// LevelsTotalTime 0), so entering any world resets these keys whatever was stored
			// before.
			PlayerPrefs.SetInt("_levelUnlock",1);
			
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			// The HUD is turned on only after all keys are written, so any code run when it
			// activates reads the new world.
			SelectedWorldLevelHUD.SetActive(true);
	     }
	 }

	
	/// <summary>
	/// Repeats the Beach sequence, gated on DesertButtonFlag and storing World3; the order of the
	/// PlayerPrefs writes does not matter because nothing reads them in between.
	/// </summary>
	void DesertWorldLevelsActive()
	{
		if(DesertButtonFlag)
		{
			
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetString("worldName","World3");
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
	     }
	 }
	


	/// <summary>
	/// Repeats the same sequence, gated on JungleButtonFlag and storing World1.
	/// </summary>
	void JungleWorldLevelsActive()
	{
		if(JungleButtonFlag)
		{
			
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetString("worldName","World1");
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
	     }
	 }

	/// <summary>
	/// Repeats the same sequence, gated on SnowButtonFlag and storing World2.
	/// </summary>
	void SnowWorldLevelsActive()
	{
		if(SnowButtonFlag)
		{
			 
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetString("worldName","World2");
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
	     }
	 }

	/// <summary>
	/// Repeats the same sequence, gated on VolcanoButtonFlag and storing World4.
	/// </summary>
	void VolcanoWorldLevelsActive()
	{
		if(VolcanoButtonFlag)
		{
			
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetString("worldName","World4");
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
	    }
	}

	/// <summary>
	/// Repeats the same sequence, gated on CityButtonFlag and storing World6.
	/// </summary>
	void CityWorldLevelsActive()
	{
		if(CityButtonFlag)
		{
			
			gameObject.SetActive(false);
			PlayerPrefs.SetString("worldName","World6");
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
	    }
	}

	
	/// <summary>
	/// Repeats the same sequence, gated on RuggedButtonFlag and storing World7.
	/// </summary>
	void RuggedWorldLevelsActive()
	{
		if(RuggedButtonFlag)
		{
			
			gameObject.SetActive(false);
			PlayerPrefs.SetString("worldName","World7");
			PlayerPrefs.SetInt("DieCounter",0);
			PlayerPrefs.SetInt("_levelUnlock",1);
			PlayerPrefs.SetFloat("LevelsTotalTime", 0);
			SelectedWorldLevelHUD.SetActive(true);
		}
	}

}
