/*
 * Draws screen transitions over a 1280x720 area through Main.Draw. Flat fades tint one stretched
 * texture, while block fades fill a 16x9 grid of 80-pixel cells with centred squares that grow or
 * shrink as progress runs from 0 to 1. Each method clamps progress first and draws once per call;
 * Start publishes the component as the static Instance.
 */
using UnityEngine;

class Blending : MonoBehaviour
{
  public Texture2D blackfader;
  public static Blending Instance;

  void Start()
  {
    Instance = this;
  }
  public void fadeOut(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    // Progress 0.5 gives val 127; fadeIn at the same progress gives 128.
    int val = (int)(255 * progress);
    Main.Draw(blackfader, new Rect(0, 0, 1280, 720), new Color(val, val, val, val));
  }
  public void fadeIn(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int val = 255 - (int)(255 * progress);
    Main.Draw(blackfader, new Rect(0, 0, 1280, 720), new Color(val, val, val, val));
  }

  public void fadeBlockIn(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    // The side shrinks from 80 at progress 0 (screen covered) to 0 at 1, and each square stays
    // centred on its cell.
    int sz = (int)(80 * (1 - progress));
    for(int i = 0; i < 16; i++)
    {
      for(int j = 0; j < 9; j++)
      {
        Main.Draw(blackfader, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }

  public void fadeBlockOut(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int sz = (int)(80 * progress);
    for (int i = 0; i < 16; i++)
    {
      for (int j = 0; j < 9; j++)
      {
        Main.Draw(blackfader, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }

  public void fadeBlockSwooshIn(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int sz = 0;
    for (int i = 0; i < 16; i++)
    {
      for (int j = 0; j < 9; j++)
      {
        // The integer part depends on cell position, so cells clear at different times. Cell (0,0)
        // gives 80, so its size is 160-160*progress, held at 80 until progress 0.5. Cell (15,0)
        // gives 0 and is gone by 0.5.
        sz = (int)((120 - (8 - j) * i)*2/3 + 80 - progress * 160);
        if (sz < 0)
          sz = 0;
        if (sz > 80)
          sz = 80;
        Main.Draw(blackfader, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }
  public void fadeBlockSwooshOut(float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int sz = 0;
    for (int i = 0; i < 16; i++)
    {
      for (int j = 0; j < 9; j++)
      {
        // Uses j*i and reversed progress, so cell (0,0) reaches 80 at progress 0.5 and cell (15,8)
        // only at 1.
        sz = (int)((120 - (0 + j) * i) * 2 / 3 + 80 - (1-progress) * 160);
        if (sz < 0)
          sz = 0;
        if (sz > 80)
          sz = 80;
        Main.Draw(blackfader, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }

  public void fadePictureBlockSwooshIn(Texture2D pic, float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int sz = 0;
    for (int i = 0; i < 16; i++)
    {
      for (int j = 0; j < 9; j++)
      {
        sz = (int)((120 - (8 - j) * i)*2/3 + 80 - progress * 160);
        if (sz < 0)
          sz = 0;
        if (sz > 80)
          sz = 80;
        // Uses the fadeBlockSwooshIn sizes, passing the cell rectangle as both Rect arguments with
        // pic.
        Main.Draw(pic, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz), new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }
  public void fadePictureBlockSwooshOut(Texture2D pic, float progress)
  {
    if (progress < 0)
      progress = 0;
    if (progress > 1)
      progress = 1;
    int sz = 0;
    for (int i = 0; i < 16; i++)
    {
      for (int j = 0; j < 9; j++)
      {
        sz = (int)((120 - (0 + j) * i) * 2 / 3 + 80 - (1-progress) * 160);
        if (sz < 0)
          sz = 0;
        if (sz > 80)
          sz = 80;
        Main.Draw(pic, new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz), new Rect(i * 80 + 40 - sz / 2, j * 80 + 40 - sz / 2, sz, sz));
      }
    }
  }
}
