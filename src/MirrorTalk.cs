/*
 * Runs a per-character commentary track during a race: a mirror panel with the driver's face
 * slides down and shows one scripted speech bubble at a time, then slides back up. reset loads up
 * to a hundred bubbles for the chosen driver. update moves the current bubble through its
 * slide-in, text phases and slide-out, and plays the sounds. drawOver renders that same bubble
 * from the shared counters, and endTime inserts a final remark. reset must run before update or
 * drawOver, because the bubble array only gets its timers and strings there.
 */
using UnityEngine;

public class MirrorTalk : MonoBehaviour
{
	/// <summary>
	/// One bubble's script and live state; update counts its timers down and drawOver reads them,
	/// so both must agree on the phase rules below.
	/// </summary>
	public struct TBubble
	{
		/// <summary>
		/// Race position the player must pass before the bubble activates; update compares it with
		/// its position argument.
		/// </summary>
		public float position;

		/// <summary>
		/// Text comes in three two-line pairs, s1/s2, s3/s4 and s5/s6, one pair per phase; an empty
		/// second line makes drawOver lower the first line to centre it.
		/// </summary>
		public string s1;

		public string s2;

		public string s3;

		public string s4;

		public string s5;

		public string s6;

		/// <summary>
		/// Frame counts for the three text phases, run in order; a phase with a count of 0 is
		/// skipped.
		/// </summary>
		public int time1;

		public int time2;

		public int time3;

		/// <summary>
		/// Slide-in countdown, set to 50 by reset; the mirror is fully on screen only when this
		/// reaches 0.
		/// </summary>
		public int pretime;

		/// <summary>
		/// Slide-out countdown from 50 to 0, started after all text phases; at 0 the bubble is
		/// finished.
		/// </summary>
		public int aftertime;

		public int b1count;

		/// <summary>
		/// Typewriter counters for phases two and three, advanced once per drawOver call.
		/// </summary>
		public int b2count;

		public int b3count;

		/// <summary>
		/// 0 waiting, 1 active, 2 finished; only the bubble at aktBubble ever changes state.
		/// </summary>
		public int status;
	}

	public Texture2D jjface;

	public Texture2D sface;

	public Texture2D mrgface;

	public Texture2D mirror;

	public Texture2D mirrorback;

	public Texture2D sbubble;

	/// <summary>
	/// Script slots in trigger order; update only looks at aktBubble, so positions must rise from
	/// slot to slot.
	/// </summary>
	private TBubble[] bubbles = new TBubble[100];

	private int wPlayer;

	/// <summary>
	/// Index of the only bubble that update and drawOver act on; it advances by one each time a
	/// bubble finishes.
	/// </summary>
	private int aktBubble;

	/// <summary>
	/// Running sum of update's speed values, used only to scroll the mirror background.
	/// </summary>
	private float posAdd;

	/// <summary>
	/// Last position passed to update, kept so endTime can tell where in a stage the player
	/// stopped.
	/// </summary>
	private float mPos;

	public AudioClip meldung;

	public AudioClip swoosh;

	private void Start()
	{
	}

	/// <summary>
	/// Draws nothing unless the current bubble is active. The mirror's height comes from the slide
	/// timers, and the bubble text is drawn only while the mirror is fully down.
	/// </summary>
	public void drawOver()
	{
		if (bubbles[aktBubble].status == 0 || bubbles[aktBubble].status == 2)
		{
			return;
		}
		// Scrolls the background sideways by speed, wrapping every 386 pixels; for example a
		// posAdd of 50 gives round(500) % 386 = 114.
		int scroll = (int)System.Math.Round(posAdd * 10f) % 386;
		int mirrorX = 365;
		// Quadratic slide using integer maths: pretime 50 gives 70 - 500 = -430 (off screen),
		// pretime 10 gives 70 - 20 = 50, and pretime 0 with aftertime 50 gives 70. aftertime
		// falling toward 0 lifts the mirror the same way.
		int mirrorY = 70 - bubbles[aktBubble].pretime * bubbles[aktBubble].pretime / 5 - (bubbles[aktBubble].aftertime - 50) * (bubbles[aktBubble].aftertime - 50) / 5;
		// The background is drawn as three pieces, one main strip and two narrow side strips, all
		// offset by the same scroll so the face and frame drawn after sit on top of it.
		Main.Draw(mirrorback, new Vector2(mirrorX + 21, mirrorY + 42), new Rect(21 + scroll, 0f, 329f, 84f));
		Main.Draw(mirrorback, new Vector2(mirrorX + 9, mirrorY + 67), new Rect(9 + scroll, 25f, 12f, 59f));
		Main.Draw(mirrorback, new Vector2(mirrorX + 350, mirrorY + 70), new Rect(350 + scroll, 28f, 12f, 57f));
		if (wPlayer == 0)
		{
			Main.Draw(mrgface, new Vector2(mirrorX + 28, mirrorY + 35));
		}
		if (wPlayer == 1)
		{
			Main.Draw(sface, new Vector2(mirrorX + 23, mirrorY + 42));
		}
		if (wPlayer == 2)
		{
			Main.Draw(jjface, new Vector2(mirrorX + 32, mirrorY + 41));
		}
		Main.Draw(mirror, new Vector2(mirrorX, mirrorY));
		int bubbleX = 530;
		int bubbleY = 150;
		// The speech bubble is shown only when the mirror is at rest, so no text moves with the
		// slide.
		if (bubbles[aktBubble].pretime != 0 || bubbles[aktBubble].aftertime != 50)
		{
			return;
		}
		Main.Draw(sbubble, new Vector2(bubbleX, bubbleY));
		if (bubbles[aktBubble].time1 > 0)
		{
			string s = bubbles[aktBubble].s1;
			string s2 = bubbles[aktBubble].s2;
			int centerY1 = 0;
			// With no second line, the single line drops 15 pixels to sit in the middle of the
			// bubble.
			if (s2 == "")
			{
				centerY1 = 15;
			}
			// Centres each line on the bubble's middle at x = bubbleX + 208 by subtracting half
			// the measured width.
			Main.DrawString(Main.bubbleFont, s, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s).x / 2f, bubbleY + 10 + centerY1), Color.black);
			Main.DrawString(Main.bubbleFont, s2, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s2).x / 2f, bubbleY + 35), Color.black);
		}
		if (bubbles[aktBubble].time1 == 0 && bubbles[aktBubble].time2 > 0)
		{
			// Reveals two characters per draw, s3 first and then s4, so the typing pace follows
			// draw calls rather than update ticks.
			bubbles[aktBubble].b2count++;
			int typed2 = bubbles[aktBubble].b2count * 2;
			string s3 = bubbles[aktBubble].s3;
			string s4 = bubbles[aktBubble].s4;
			string shown3 = s3;
			string shown4 = "";
			// For example, with s3 "... my sister." (14 characters) and b2count 3, typed2 is 6 and
			// shown3 becomes "... my". s4 starts appearing only once typed2 reaches 14.
			if (typed2 < s3.Length)
			{
				shown3 = shown3.Remove(typed2, s3.Length - typed2);
			}
			if (typed2 >= s3.Length)
			{
				shown4 = s4;
				if (typed2 - s3.Length < s4.Length)
				{
					shown4 = shown4.Remove(typed2 - s3.Length, s4.Length - (typed2 - s3.Length));
				}
			}
			int centerY2 = 0;
			if (s4 == "")
			{
				centerY2 = 15;
			}
			// Positions use the full string's width, not the typed prefix, so the left edge stays
			// fixed while characters appear.
			Main.DrawString(Main.bubbleFont, shown3, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s3).x / 2f, bubbleY + 10 + centerY2), Color.black);
			Main.DrawString(Main.bubbleFont, shown4, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s4).x / 2f, bubbleY + 35), Color.black);
		}
		// Phase three runs only after phases one and two have counted to 0, and it types s5/s6 the
		// same way.
		if (bubbles[aktBubble].time1 != 0 || bubbles[aktBubble].time2 != 0 || bubbles[aktBubble].time3 <= 0)
		{
			return;
		}
		bubbles[aktBubble].b3count++;
		int typed3 = bubbles[aktBubble].b3count * 2;
		string s5 = bubbles[aktBubble].s5;
		string s6 = bubbles[aktBubble].s6;
		string shown5 = s5;
		string shown6 = "";
		if (typed3 < s5.Length)
		{
			shown5 = shown5.Remove(typed3, s5.Length - typed3);
		}
		if (typed3 >= s5.Length)
		{
			shown6 = s6;
			if (typed3 - s5.Length < s6.Length)
			{
				shown6 = shown6.Remove(typed3 - s5.Length, s6.Length - (typed3 - s5.Length));
			}
		}
		int centerY3 = 0;
		if (s6 == "")
		{
			centerY3 = 15;
		}
		Main.DrawString(Main.bubbleFont, shown5, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s5).x / 2f, bubbleY + 10 + centerY3), Color.black);
		Main.DrawString(Main.bubbleFont, shown6, new Vector2(bubbleX + 208f - Main.CalcTextSize(Main.bubbleFont, s6).x / 2f, bubbleY + 35), Color.black);
	}

	/// <summary>
	/// Clears every slot to a waiting bubble with empty text and full slide timers, then writes the
	/// chosen driver's script from slot 0 onward. A driver value other than 0, 1 or 2 leaves no
	/// script.
	/// </summary>
	public void reset(int whichPlayer)
	{
		for (int i = 0; i < bubbles.Length; i++)
		{
			// A position this far out keeps slots without a script from triggering during a normal
			// race.
			bubbles[i].position = 1000000f;
			bubbles[i].s1 = "";
			bubbles[i].s2 = "";
			bubbles[i].s3 = "";
			bubbles[i].s4 = "";
			bubbles[i].s5 = "";
			bubbles[i].s6 = "";
			bubbles[i].time1 = 0;
			bubbles[i].time2 = 0;
			bubbles[i].time3 = 0;
			bubbles[i].status = 0;
			// Both slide timers start at 50, so the mirror begins off screen and update's first
			// tick (pretime 49) plays the alert sound.
			bubbles[i].pretime = 50;
			bubbles[i].aftertime = 50;
			bubbles[i].b1count = 0;
			bubbles[i].b2count = 0;
			bubbles[i].b3count = 0;
		}
		wPlayer = whichPlayer;
		posAdd = 0f;
		aktBubble = 0;
		// num is the next free slot; each script lists its bubbles in rising position order, which
		// aktBubble's one-by-one stepping relies on.
		int num = 0;
		if (wPlayer == 0)
		{
			bubbles[num].position = 500f;
			bubbles[num].s1 = "Veni vidi vici!";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 6600f;
			bubbles[num].s1 = "To win the race";
			bubbles[num].s2 = "should by easy!";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 8500f;
			bubbles[num].s1 = "Ok, the first checkpoint...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... more to come.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 12700f;
			bubbles[num].s1 = "I'm not a good guy.";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 14500f;
			bubbles[num].s1 = "In fact...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... I'm the evil one.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 22000f;
			bubbles[num].s1 = "Do you know...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... how I earn my money?";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 25000f;
			bubbles[num].s1 = "My last job...";
			bubbles[num].time1 = 200;
			bubbles[num].s3 = "... was a desaster.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 30000f;
			bubbles[num].s1 = "Usually, there is only...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... me, the client";
			bubbles[num].s4 = "and the target. ...";
			bubbles[num].time2 = 250;
			bubbles[num].s5 = "... Not a fourth";
			bubbles[num].s6 = "person.";
			bubbles[num].time3 = 250;
			num++;
			bubbles[num].position = 33000f;
			bubbles[num].s1 = "She is in jail now.";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 37000f;
			bubbles[num].s1 = "My secret is save...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... for now.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 43000f;
			bubbles[num].s1 = "This is a dangerous area. ...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... My last target";
			bubbles[num].s4 = "lies here...";
			bubbles[num].time2 = 250;
			bubbles[num].s5 = "... with a bullet";
			bubbles[num].s6 = "in his head.";
			bubbles[num].time3 = 250;
			num++;
			bubbles[num].position = 46000f;
			bubbles[num].s1 = "Hehe, spooky bridge.";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 49000f;
			bubbles[num].s1 = "Last stage...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... no problem for me!";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 56300f;
			bubbles[num].s1 = "No problem. ...";
			bubbles[num].time1 = 200;
			bubbles[num].s3 = "... Just like I sayed!";
			// The closing line stays up longer (500 frames) than the usual 250.
			bubbles[num].time2 = 500;
		}
		if (wPlayer == 1)
		{
			bubbles[num].position = 500f;
			bubbles[num].s1 = "Haha, kiss my *** gentlemen,";
			bubbles[num].s2 = "I win this race!";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "My delicious back...";
			bubbles[num].time2 = 250;
			bubbles[num].s5 = "... is all you'll be seeing!";
			bubbles[num].time3 = 250;
			num++;
			bubbles[num].position = 6600f;
			bubbles[num].s1 = "Usually I race";
			bubbles[num].s2 = "for fun. ...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... Not this time.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 8500f;
			bubbles[num].s1 = "The first checkpoint. ...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... Off to the next!";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 12700f;
			bubbles[num].s1 = "I have a mission here.";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 14500f;
			bubbles[num].s1 = "It's because of...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... my sister.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 22000f;
			bubbles[num].s1 = "I really need...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... the pricing money.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 25000f;
			bubbles[num].s1 = "I will pay...";
			bubbles[num].time1 = 200;
			bubbles[num].s3 = "... her bail.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 30000f;
			bubbles[num].s1 = "I just know...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... she is innocent.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 33000f;
			bubbles[num].s1 = "I hope I can...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... get her";
			bubbles[num].s4 = "out of jail.";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 37000f;
			bubbles[num].s1 = "I love her!";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 43000f;
			bubbles[num].s1 = "She has always been...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... a little on";
			bubbles[num].s4 = "the edge. ...";
			bubbles[num].time2 = 250;
			bubbles[num].s5 = "... But she is not";
			bubbles[num].s6 = "a murderer!!";
			bubbles[num].time3 = 250;
			num++;
			bubbles[num].position = 46000f;
			bubbles[num].s1 = "I hate this place.";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 49000f;
			bubbles[num].s1 = "Last stage. ...";
			bubbles[num].time1 = 250;
			bubbles[num].s3 = "... Time to focus!!";
			bubbles[num].time2 = 250;
			num++;
			bubbles[num].position = 53000f;
			bubbles[num].s1 = "I'm almost there!";
			bubbles[num].time1 = 250;
			num++;
			bubbles[num].position = 56300f;
			bubbles[num].s1 = "Yeehaa! Now I got";
			bubbles[num].time1 = 200;
			bubbles[num].s3 = "the pricing money!";
			bubbles[num].time2 = 500;
		}
		// Every path except driver 2 returns here, so only driver 2's script follows.
		if (wPlayer != 2)
		{
			return;
		}
		bubbles[num].position = 500f;
		bubbles[num].s1 = "Here I go again";
		bubbles[num].s2 = "on my own.";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 6600f;
		bubbles[num].s1 = "I need to win this race!";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 8500f;
		bubbles[num].s1 = "Bingo, first checkpoint!";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 12700f;
		bubbles[num].s1 = "I met her right here,";
		bubbles[num].s2 = "at this beach!";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 14500f;
		bubbles[num].s1 = "But suddenly she was gone. ...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... I wonder where she is now.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 22000f;
		bubbles[num].s1 = "Rumors have it ...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... that she is in trouble.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 25000f;
		bubbles[num].s1 = "I had so many girls";
		bubbles[num].s2 = "in my life. ...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... But now I'm a victim ...";
		bubbles[num].time2 = 250;
		bubbles[num].s5 = "... of love.";
		bubbles[num].time3 = 250;
		num++;
		bubbles[num].position = 30000f;
		bubbles[num].s1 = "Damn!";
		bubbles[num].s2 = "I can't forget her!";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 33000f;
		bubbles[num].s1 = "Home, sweet home.";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 37000f;
		bubbles[num].s1 = "We only...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... spent so few days together.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 43000f;
		bubbles[num].s1 = "I still think...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... I can make her mine.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 46000f;
		bubbles[num].s1 = "Let's try to leave...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... this stage behind us.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 49000f;
		bubbles[num].s1 = "Ok, last stage!! ...";
		bubbles[num].time1 = 250;
		bubbles[num].s3 = "... This is my chance.";
		bubbles[num].time2 = 250;
		num++;
		bubbles[num].position = 53000f;
		bubbles[num].s1 = "I can make it!!";
		bubbles[num].time1 = 250;
		num++;
		bubbles[num].position = 56300f;
		bubbles[num].s1 = "Yeah!";
		bubbles[num].time1 = 200;
		bubbles[num].s3 = "I made it!!";
		bubbles[num].s4 = "I won!!";
		bubbles[num].time2 = 500;
	}

	/// <summary>
	/// Queues a single-line remark for the current driver, with a "so close" variant when play
	/// stopped near the end of a stage section. The target slot is the current bubble if it is
	/// still waiting, or the next one if the current bubble is showing.
	/// </summary>
	public void endTime()
	{
		int num = aktBubble;
		// Writing into the next slot lets an active bubble finish before the remark appears.
		if (bubbles[aktBubble].status == 1)
		{
			num++;
		}
		// Position inside an 8000-unit section, with a 200 offset before 12000 and 300 after. For
		// example, mPos 8000 gives 7800, which counts as close; mPos 15500 gives 7200, which does
		// not. C# % keeps the sign, so mPos 100 gives -100.
		int inStage = (mPos < 12000f) ? ((int)mPos - 200) % 8000 : ((int)mPos - 300) % 8000;
		if (wPlayer == 1)
		{
			if (inStage > 7400)
			{
				// Position 0 makes the slot trigger on the next update for any positive race
				// position.
				bubbles[num].position = 0f;
				bubbles[num].s1 = "No, so close to the next checkpoint!";
				bubbles[num].s2 = "";
				bubbles[num].time1 = 500;
				bubbles[num].time2 = 0;
				bubbles[num].time3 = 0;
				// Restoring both slide timers replays the full slide-in and slide-out for the
				// remark; time2 and time3 are zeroed so only s1/s2 show.
				bubbles[num].pretime = 50;
				bubbles[num].aftertime = 50;
			}
			else
			{
				bubbles[num].position = 0f;
				bubbles[num].s1 = "Oh my god!";
				bubbles[num].s2 = "";
				bubbles[num].time1 = 500;
				bubbles[num].time2 = 0;
				bubbles[num].time3 = 0;
				bubbles[num].pretime = 50;
				bubbles[num].aftertime = 50;
			}
		}
		if (wPlayer == 2)
		{
			if (inStage > 7400)
			{
				bubbles[num].position = 0f;
				bubbles[num].s1 = "Oh no, so close to";
				bubbles[num].s2 = "the next checkpoint!";
				bubbles[num].time1 = 500;
				bubbles[num].time2 = 0;
				bubbles[num].time3 = 0;
				bubbles[num].pretime = 50;
				bubbles[num].aftertime = 50;
			}
			else
			{
				bubbles[num].position = 0f;
				bubbles[num].s1 = "Damn!";
				bubbles[num].s2 = "";
				bubbles[num].time1 = 500;
				bubbles[num].time2 = 0;
				bubbles[num].time3 = 0;
				bubbles[num].pretime = 50;
				bubbles[num].aftertime = 50;
			}
		}
		if (wPlayer != 0)
		{
			return;
		}
		if (inStage > 7400)
		{
			bubbles[num].position = 0f;
			bubbles[num].s1 = "Ahhrrrrgh! So close!!";
			bubbles[num].s2 = "";
			bubbles[num].time1 = 500;
			bubbles[num].time2 = 0;
			bubbles[num].time3 = 0;
			bubbles[num].pretime = 50;
			bubbles[num].aftertime = 50;
		}
		else
		{
			bubbles[num].position = 0f;
			bubbles[num].s1 = "Ahhrrrrgh!!";
			bubbles[num].s2 = "";
			bubbles[num].time1 = 500;
			bubbles[num].time2 = 0;
			bubbles[num].time3 = 0;
			bubbles[num].pretime = 50;
			bubbles[num].aftertime = 50;
		}
	}

	/// <summary>
	/// Call once per tick. The bubble moves through one step per timer per call, and finishing one
	/// phase lets the next phase's check run in the same call.
	/// </summary>
	public void update(float speed, float position)
	{
		mPos = position;
		posAdd += speed;
		// A waiting bubble activates once the position is strictly past its trigger.
		if (bubbles[aktBubble].position < position && bubbles[aktBubble].status == 0)
		{
			bubbles[aktBubble].status = 1;
		}
		if (bubbles[aktBubble].status != 1)
		{
			return;
		}
		if (bubbles[aktBubble].pretime > 0)
		{
			bubbles[aktBubble].pretime--;
			// pretime starts at 50, so reaching 49 marks the first active tick and plays the
			// alert. The swoosh at 0 marks the first text appearing.
			if (bubbles[aktBubble].pretime == 49)
			{
				Main.Instance.PlaySound(meldung, 1f);
			}
			if (bubbles[aktBubble].pretime == 0)
			{
				Main.Instance.PlaySound(swoosh, 1f);
			}
		}
		// time1 decrements only after the slide-in. When it hits 0, the time2 block below also
		// runs in this call, so the next phase starts without a gap tick.
		if (bubbles[aktBubble].pretime == 0 && bubbles[aktBubble].time1 > 0)
		{
			bubbles[aktBubble].time1--;
			if (bubbles[aktBubble].time1 == 0 && bubbles[aktBubble].time2 > 0)
			{
				Main.Instance.PlaySound(swoosh, 1f);
			}
		}
		if (bubbles[aktBubble].time1 == 0 && bubbles[aktBubble].time2 > 0)
		{
			bubbles[aktBubble].time2--;
			if (bubbles[aktBubble].time2 == 0 && bubbles[aktBubble].time3 > 0)
			{
				Main.Instance.PlaySound(swoosh, 1f);
			}
		}
		if (bubbles[aktBubble].time1 == 0 && bubbles[aktBubble].time2 == 0 && bubbles[aktBubble].time3 > 0)
		{
			bubbles[aktBubble].time3--;
		}
		if (bubbles[aktBubble].time1 == 0 && bubbles[aktBubble].time2 == 0 && bubbles[aktBubble].time3 == 0 && bubbles[aktBubble].aftertime > 0)
		{
			bubbles[aktBubble].aftertime--;
		}
		// Finishing moves on to the next slot, which then waits for its own trigger position.
		if (bubbles[aktBubble].aftertime == 0)
		{
			bubbles[aktBubble].status = 2;
			aktBubble++;
		}
	}
}
