/*
 * Plays menu, high-score, demo and race music through one AudioSource that initMusicManager must
 * supply before any other call. updateMusicManager runs per tick: in shuffle mode (whichMusic -1)
 * it starts the next race track when the current one stops, and it applies fades. For each track,
 * a per-track volume of 100 means steady and 1–99 means fading out by one step per update,
 * stopping the source at 0.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public AudioClip miamiMusic;

	/// <summary>
	/// Track volume as a percentage scaled by Main.musicVol; for example, 50 with a music volume of
	/// 0.8 gives 0.4.
	/// </summary>
	public int miamiMusicVolume;

	public AudioClip pirMusic;

	public int pirMusicVolume;

	public AudioClip electricMusic;

	public int electricMusicVolume;

	public AudioClip brazilMusic;

	public int brazilMusicVolume;

	public AudioClip fallingMusic;

	public int fallingMusicVolume;

	public AudioClip movieTheme;

	/// <summary>
	/// Race track choice: -1 shuffles, 0, 1 and 2 loop a single track.
	/// </summary>
	public int whichMusic;

	/// <summary>
	/// Next step of the shuffle cycle: 0 plays brazil, 1 plays electric and 2 plays pir.
	/// </summary>
	public int shufflePlay;

	/// <summary>
	/// Set by endGameMusic to stop shuffle from starting another track.
	/// </summary>
	public bool musicEnded;

	/// <summary>
	/// 1 if the source was playing on the previous update, used to detect the moment a track ends.
	/// </summary>
	public int previousMediaState;

	/// <summary>
	/// Reports for one update only which track just started: 1 pir, 2 brazil, 3 electric, 0 none.
	/// </summary>
	public int musicChange;

	[HideInInspector]
	public static MusicManager Instance;

	private AudioSource aSource;

	public void Start()
	{
		Instance = this;
	}

	public void initMusicManager(AudioSource mSource)
	{
		aSource = mSource;
	}

	public void updateMusicManager()
	{
		// Cleared every call, so readers see a start only on the tick it happened.
		musicChange = 0;
		if (whichMusic == -1 && !musicEnded)
		{
			// The end of a track is caught as playing last tick and silent now, which fires only
			// once per track.
			if (shufflePlay == 0 && !aSource.isPlaying && previousMediaState == 1)
			{
				shufflePlay = 1;
				aSource.PlayOneShot(brazilMusic);
				aSource.loop = false;
				musicChange = 2;
				brazilMusicVolume = 100;
				aSource.volume = brazilMusicVolume / 100f * Main.musicVol;
				// Resetting the flag stops the following shuffle checks from chaining to yet
				// another track in the same call.
				previousMediaState = 0;
			}
			if (shufflePlay == 1 && !aSource.isPlaying && previousMediaState == 1)
			{
				shufflePlay = 2;
				aSource.PlayOneShot(electricMusic);
				aSource.loop = false;
				musicChange = 3;
				electricMusicVolume = 100;
				aSource.volume = electricMusicVolume / 100f * Main.musicVol;
				previousMediaState = 0;
			}
			if (shufflePlay == 2 && !aSource.isPlaying && previousMediaState == 1)
			{
				shufflePlay = 0;
				aSource.PlayOneShot(pirMusic);
				aSource.loop = false;
				musicChange = 1;
				pirMusicVolume = 100;
				aSource.volume = pirMusicVolume / 100f * Main.musicVol;
				previousMediaState = 0;
			}
			if (aSource.isPlaying)
			{
				previousMediaState = 1;
			}
			else
			{
				previousMediaState = 0;
			}
		}
		// A fade runs only in the 1–99 range; starting a track sets 100, which keeps its fade idle
		// until a caller drops it to 99.
		if (miamiMusicVolume < 100 && miamiMusicVolume > 0)
		{
			miamiMusicVolume--;
			aSource.volume = miamiMusicVolume / 100f * Main.musicVol;
			if (miamiMusicVolume == 0)
			{
				aSource.Stop();
			}
		}
		if (pirMusicVolume < 100 && pirMusicVolume > 0)
		{
			pirMusicVolume--;
			if (whichMusic > -1)
			{
				aSource.volume = pirMusicVolume / 100f * Main.musicVol;
			}
			else
			{
				aSource.volume = pirMusicVolume / 100f * Main.musicVol;
			}
			if (pirMusicVolume == 0)
			{
				if (whichMusic > -1)
				{
					aSource.Stop();
				}
				else
				{
					aSource.Stop();
				}
			}
		}
		if (electricMusicVolume < 100 && electricMusicVolume > 0)
		{
			electricMusicVolume--;
			if (whichMusic > -1)
			{
				aSource.volume = electricMusicVolume / 100f * Main.musicVol;
			}
			else
			{
				aSource.volume = electricMusicVolume / 100f * Main.musicVol;
			}
			if (electricMusicVolume == 0)
			{
				if (whichMusic > -1)
				{
					aSource.Stop();
				}
				else
				{
					aSource.Stop();
				}
			}
		}
		if (brazilMusicVolume < 100 && brazilMusicVolume > 0)
		{
			brazilMusicVolume--;
			if (whichMusic > -1)
			{
				aSource.volume = brazilMusicVolume / 100f * Main.musicVol;
			}
			else
			{
				aSource.volume = brazilMusicVolume / 100f * Main.musicVol;
			}
			if (brazilMusicVolume == 0)
			{
				if (whichMusic > -1)
				{
					aSource.Stop();
				}
				else
				{
					aSource.Stop();
				}
			}
		}
		if (fallingMusicVolume < 100 && fallingMusicVolume > 0)
		{
			fallingMusicVolume--;
			aSource.volume = fallingMusicVolume / 100f * Main.musicVol;
			if (fallingMusicVolume == 0)
			{
				aSource.Stop();
			}
		}
	}

	public void playMenuMusic()
	{
		aSource.Stop();
		aSource.clip = miamiMusic;
		aSource.loop = true;
		aSource.Play();
		miamiMusicVolume = 100;
		aSource.volume = miamiMusicVolume / 100f * Main.musicVol;
	}

	/// <summary>
	/// Starting at 99 begins the fade: about 99 updates to silence, then the source stops.
	/// </summary>
	public static void endMenuMusic()
	{
		Instance.miamiMusicVolume = 99;
	}

	public void playHighscoreMusic()
	{
		aSource.Stop();
		aSource.clip = fallingMusic;
		aSource.loop = true;
		aSource.Play();
		fallingMusicVolume = 100;
		aSource.volume = fallingMusicVolume / 100f * Main.musicVol;
	}

	public void endHighscoreMusic()
	{
		fallingMusicVolume = 99;
	}

	/// <summary>
	/// Demo tracks play once at the plain music volume and leave the fade counters unchanged.
	/// </summary>
	public void playDemoPIR()
	{
		aSource.Stop();
		aSource.PlayOneShot(pirMusic);
		aSource.volume = Main.musicVol;
	}

	public void playDemoBRAZIL()
	{
		aSource.Stop();
		aSource.PlayOneShot(brazilMusic);
		aSource.volume = Main.musicVol;
	}

	public void playDemoELECTRIC()
	{
		aSource.Stop();
		aSource.PlayOneShot(electricMusic);
		aSource.volume = Main.musicVol;
	}

	/// <summary>
	/// Stops the source, then starts the chosen track at full volume and sets musicChange. Shuffle
	/// starts on pir without looping, so update can move on when it ends; other values of which
	/// only stop playback.
	/// </summary>
	public void startGameMusic(int which)
	{
		whichMusic = which;
		musicEnded = false;
		aSource.Stop();
		if (which == -1)
		{
			shufflePlay = 0;
			previousMediaState = 0;
			aSource.loop = false;
			aSource.PlayOneShot(pirMusic);
			musicChange = 1;
			pirMusicVolume = 100;
			aSource.volume = pirMusicVolume / 100f * Main.musicVol;
		}
		if (which == 0)
		{
			aSource.loop = true;
			aSource.clip = pirMusic;
			aSource.Play();
			musicChange = 1;
			pirMusicVolume = 100;
			aSource.volume = pirMusicVolume / 100f * Main.musicVol;
		}
		if (which == 2)
		{
			aSource.loop = true;
			aSource.clip = electricMusic;
			aSource.Play();
			musicChange = 3;
			electricMusicVolume = 100;
			aSource.volume = electricMusicVolume / 100f * Main.musicVol;
		}
		if (which == 1)
		{
			aSource.loop = true;
			aSource.clip = brazilMusic;
			aSource.Play();
			musicChange = 2;
			brazilMusicVolume = 100;
			aSource.volume = brazilMusicVolume / 100f * Main.musicVol;
		}
	}

	public void endGameMusic()
	{
		aSource.Stop();
		musicEnded = true;
	}

	public void playMovieTheme()
	{
		aSource.Stop();
		aSource.PlayOneShot(movieTheme);
		// The movie theme plays at 45% of the music volume.
		aSource.volume = Main.musicVol * 0.45f;
	}

	/// <summary>
	/// Sets the source volume without track scaling; a running fade overwrites it on its next step.
	/// </summary>
	public void setVolumeDirect(float vol)
	{
		aSource.volume = vol;
	}

	public void stopDirect()
	{
		aSource.Stop();
	}
}
