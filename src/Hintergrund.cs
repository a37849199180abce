/*
 * Draws a scrolling background of two layers, a sky and a foreground silhouette, and crossfades
 * through seven such scenes as a counter rises. drawBack reads fadeCounter and picks two scenes:
 * the current one at full opacity and the next one on top at a partial alpha, each drawn by one of
 * the seven drawBack* methods. updateBack raises the counter by one per call up to a cap the
 * caller gives, and reset returns it to the first scene. Every scene method wraps its two scroll
 * offsets into one 2048-pixel tile and draws through the static Main.Draw helpers, so
 * Main.Instance must be set before any draw below full alpha.
 */
using UnityEngine;

public class Hintergrund : MonoBehaviour
{
    public Texture2D bg1mountain;
    public Texture2D bg1sky;
    public Texture2D bg2greenline;
    public Texture2D bg2sky;
    public Texture2D bg3canion;
    public Texture2D bg3sky;
    public Texture2D bg4greenhills;
    public Texture2D bg4sky;
    public Texture2D bg5city;
    public Texture2D bg5sky;
    public Texture2D bg6maori;
    public Texture2D bg6sky;
    public Texture2D bg7odc;
    public Texture2D bg7sky;
    public Texture2D blackBack;
    /// <summary>
    /// Crossfade progress, with one transition per 100 steps: 0–99 fades mountain into blue sky,
    /// 100–199 blue sky into maori, and so on up to 700. Only updateBack raises it and only reset
    /// lowers it.
    /// </summary>
    int fadeCounter = 0;

    /// <summary>
    /// Returns to the mountain scene with no overlay on the next drawBack.
    /// </summary>
    public void reset()
    {
        fadeCounter = 0;
    }

    /// <summary>
    /// Draws the mountain scene. x1 scrolls the mountain layer, x2 the sky layer, and y is the
    /// screen row the scene hangs from. alpha is a percentage: 100 uses the untinted draw calls,
    /// anything else draws at that opacity. The other scene methods follow the same steps and
    /// differ only in textures and vertical offsets.
    /// </summary>
    public void drawBackMountain(int x1, int x2, int y,int alpha)
    {
        // Maps the 0–100 percentage to 0–255, truncating, so alpha 50 gives 127. Main.Draw later
        // divides the alpha channel by 255 and replaces the rgb values with white, so only gb
        // matters and 127 becomes an opacity of about 0.5.
        int gb = (int)(alpha*255f/100f);
        int a = (int)(alpha*255f/100f);
        int x_1 = x1;
        int x_2 = x2;

        // For example x1 = -3000 becomes -952 and then 1096 after two additions; the modulo below
        // also folds values of 2048 and above.
        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while( x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            // When the anchor lies more than 512 pixels below the top, the gap above the sky tile
            // is filled by stretching the source rectangle (0,0,500,1), the first row of the sky
            // texture, across the full 1280 width.
            if (y - 512 > 0)
            {
                Main.Draw(bg1sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1));
            }
            // Two copies of the 2048-wide sky tile sit side by side so the wrap seam is always
            // covered. The copy starting at x_2 is needed only while it begins inside the
            // 1280-wide screen, and the copy at x_2 - 2048 ends at x_2 and fills the left part.
            // Example: x_2 = 300 draws tiles at 300 and -1748, while x_2 = 1500 draws only the one
            // at -548, which already spans the whole screen.
            if (x_2 <= 1280)
            {
                Main.Draw(bg1sky, new Vector2(x_2, y - 512));
            }
            Main.Draw(bg1sky, new Vector2(x_2 - 2048, y - 512));

            // The mountain layer is placed the same way with its own offset x_1, so it scrolls
            // independently of the sky. It is drawn after the sky so that it lies on top.
            if (x_1 <= 1280)
            {
                Main.Draw(bg1mountain, new Vector2(x_1, y - 64));
            }
            Main.Draw(bg1mountain, new Vector2(x_1 - 2048, y - 64));
        }
        else
        {
            // Same draws as above, but through the Main.Draw overloads that take a colour and set
            // the shared sprite material's alpha.
            if (y - 512 > 0)
            {
                Main.Draw(bg1sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg1sky, new Vector2(x_2, y - 512), new Color(a, a, a, gb));
            }
            Main.Draw(bg1sky, new Vector2(x_2 - 2048, y - 512), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg1mountain, new Vector2(x_1, y - 64), new Color(a, a, a, gb));
            }
            Main.Draw(bg1mountain, new Vector2(x_1 - 2048, y - 64), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// Blue sky scene, laid out like the mountain scene: sky at y - 512 and the green line layer at
    /// y - 64.
    /// </summary>
    public void drawBackBlueSky(int x1, int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg2sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg2sky, new Vector2(x_2, y - 512));
            }
            Main.Draw(bg2sky, new Vector2(x_2 - 2048, y - 512));

            if (x_1 <= 1280)
            {
                Main.Draw(bg2greenline, new Vector2(x_1, y - 64));
            }
            Main.Draw(bg2greenline, new Vector2(x_1 - 2048, y - 64));
        }
        else
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg2sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg2sky, new Vector2(x_2, y - 512), new Color(a, a, a, gb));
            }
            Main.Draw(bg2sky, new Vector2(x_2 - 2048, y - 512), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg2greenline, new Vector2(x_1, y - 64), new Color(a, a, a, gb));
            }
            Main.Draw(bg2greenline, new Vector2(x_1 - 2048, y - 64), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// Canyon scene, with offsets of its own applied after the anchor is moved up.
    /// </summary>
    public void drawBackCanion(int x1, int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        // Shifts the anchor before all draws. For y = 700 the anchor becomes 550, the sky fill
        // covers rows 0–200, the sky tile starts at 200 and the canyon at 550.
        y -= 150;
        if (alpha == 100)
        {
            if (y - 350 > 0)
            {
                Main.Draw(bg3sky, new Rect(0, 0, 1280, y - 350), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg3sky, new Vector2(x_2, y - 350));
            }
            Main.Draw(bg3sky, new Vector2(x_2 - 2048, y - 350));

            if (x_1 <= 1280)
            {
                Main.Draw(bg3canion, new Vector2(x_1, y));
            }
            Main.Draw(bg3canion, new Vector2(x_1 - 2048, y));
        }
        else
        {
            if (y - 350 > 0)
            {
                Main.Draw(bg3sky, new Rect(0, 0, 1280, y - 350), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg3sky, new Vector2(x_2, y - 350), new Color(a, a, a, gb));
            }
            Main.Draw(bg3sky, new Vector2(x_2 - 2048, y - 350), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg3canion, new Vector2(x_1, y), new Color(a, a, a, gb));
            }
            Main.Draw(bg3canion, new Vector2(x_1 - 2048, y), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// Hills scene: sky at y - 512 and hills layer at y - 128, otherwise as the mountain scene.
    /// </summary>
    public void drawBackHills(int x1, int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg4sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg4sky, new Vector2(x_2, y - 512));
            }
            Main.Draw(bg4sky, new Vector2(x_2 - 2048, y - 512));

            if (x_1 <= 1280)
            {
                Main.Draw(bg4greenhills, new Vector2(x_1, y - 128));
            }
            Main.Draw(bg4greenhills, new Vector2(x_1 - 2048, y - 128));
        }
        else
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg4sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg4sky, new Vector2(x_2, y - 512), new Color(a, a, a, gb));
            }
            Main.Draw(bg4sky, new Vector2(x_2 - 2048, y - 512), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg4greenhills, new Vector2(x_1, y - 128), new Color(a, a, a, gb));
            }
            Main.Draw(bg4greenhills, new Vector2(x_1 - 2048, y - 128), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// City scene, with the same offsets as the hills scene: sky at y - 512 and city layer at y -
    /// 128.
    /// </summary>
    public void drawBackCity(int x1,int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg5sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg5sky, new Vector2(x_2, y - 512));
            }
            Main.Draw(bg5sky, new Vector2(x_2 - 2048, y - 512));

            if (x_1 <= 1280)
            {
                Main.Draw(bg5city, new Vector2(x_1, y - 128));
            }
            Main.Draw(bg5city, new Vector2(x_1 - 2048, y - 128));
        }
        else
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg5sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg5sky, new Vector2(x_2, y - 512), new Color(a, a, a, gb));
            }
            Main.Draw(bg5sky, new Vector2(x_2 - 2048, y - 512), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg5city, new Vector2(x_1, y - 128), new Color(a, a, a, gb));
            }
            Main.Draw(bg5city, new Vector2(x_1 - 2048, y - 128), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// Maori scene. The sky tile sits higher, at y - 768, so the stretched fill above it appears
    /// only once y exceeds 768. The foreground sits at y - 128.
    /// </summary>
    public void drawBackMaori(int x1, int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            if (y - 768 > 0)
            {
                Main.Draw(bg6sky, new Rect(0, 0, 1280, y - 768), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg6sky, new Vector2(x_2, y - 768));
            }
            Main.Draw(bg6sky, new Vector2(x_2 - 2048, y - 768));

            if (x_1 <= 1280)
            {
                Main.Draw(bg6maori, new Vector2(x_1, y - 128));
            }
            Main.Draw(bg6maori, new Vector2(x_1 - 2048, y - 128));
        }
        else
        {
            if (y - 768 > 0)
            {
                Main.Draw(bg6sky, new Rect(0, 0, 1280, y - 768), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg6sky, new Vector2(x_2, y - 768), new Color(a, a, a, gb));
            }
            Main.Draw(bg6sky, new Vector2(x_2 - 2048, y - 768), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg6maori, new Vector2(x_1, y - 128), new Color(a, a, a, gb));
            }
            Main.Draw(bg6maori, new Vector2(x_1 - 2048, y - 128), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// ODC scene: sky at y - 512 and foreground at y - 128.
    /// </summary>
    public void drawBackODC(int x1, int x2, int y, int alpha)
    {
        int gb = (int)(alpha * 255f / 100f);
        int a = (int)(alpha * 255f / 100f);
        int x_1 = x1;
        int x_2 = x2;

        while (x_1 < 0)       //choose positive valuess
        {
            x_1 += 2048;      //#width of 1 bg
        }
        while (x_2 < 0)
        {
            x_2 += 2048;
        }

        x_1 = x_1 % 2048;		//back x1 as a value in [0,2048)
        x_2 = x_2 % 2048;		//also x2
        if (alpha == 100)
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg7sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg7sky, new Vector2(x_2, y - 512));
            }
            Main.Draw(bg7sky, new Vector2(x_2 - 2048, y - 512));

            if (x_1 <= 1280)
            {
                Main.Draw(bg7odc, new Vector2(x_1, y - 128));
            }
            Main.Draw(bg7odc, new Vector2(x_1 - 2048, y - 128));
        }
        else
        {
            if (y - 512 > 0)
            {
                Main.Draw(bg7sky, new Rect(0, 0, 1280, y - 512), new Rect(0, 0, 500, 1), new Color(a, a, a, gb));
            }
            if (x_2 <= 1280)
            {
                Main.Draw(bg7sky, new Vector2(x_2, y - 512), new Color(a, a, a, gb));
            }
            Main.Draw(bg7sky, new Vector2(x_2 - 2048, y - 512), new Color(a, a, a, gb));

            if (x_1 <= 1280)
            {
                Main.Draw(bg7odc, new Vector2(x_1, y - 128), new Color(a, a, a, gb));
            }
            Main.Draw(bg7odc, new Vector2(x_1 - 2048, y - 128), new Color(a, a, a, gb));
        }
    }

    /// <summary>
    /// Draws the scene for the current fadeCounter. The band of 100 that holds the counter picks a
    /// base scene at full opacity, and the next scene is drawn over it with alpha equal to the
    /// counter's distance into the band. The order is mountain, blue sky, maori, city, hills,
    /// canyon, ODC. Example: fadeCounter = 250 draws maori at 100 and city at 50, which Main.Draw
    /// turns into opacity 127/255.
    /// </summary>
    public void drawBack(int x1, int x2, int y)
    {
        if (fadeCounter < 100)
        {
            drawBackMountain(x1, x2, y, 100);                   //blue sky hat vassel drauf
            // At the start of a band (0, 100, 200, ...) the overlay is skipped because its alpha
            // would be 0.
            if (fadeCounter > 0)                                //sonnenuntergang/untergang
            {
                drawBackBlueSky(x1, x2, y, fadeCounter);        //ohne gelbe wolken
            }
        }

        if (fadeCounter >= 100 && fadeCounter < 200)
        {
            drawBackBlueSky(x1, x2, y, 100);                    //blue sky
            if (fadeCounter > 100 && fadeCounter < 200)         //maori nach sonnenuntergang
            {
                drawBackMaori(x1, x2, y, fadeCounter-100);
            }
        }

        if (fadeCounter >= 200 && fadeCounter < 300)
        {
            drawBackMaori(x1, x2, y, 100);                      //maori                   
            if (fadeCounter > 200 && fadeCounter < 300)		    //stadt nach sonnenuntergang
            {
                drawBackCity(x1, x2, y, fadeCounter-200);
            }
        }

        if (fadeCounter >= 300 && fadeCounter < 400)
        {
            drawBackCity(x1, x2, y, 100);                       //stadt
            if (fadeCounter > 300 && fadeCounter < 400)         //sonnenuntergang
            {
                drawBackHills(x1, x2, y, fadeCounter-300);
            }
        }

        if (fadeCounter >= 400 && fadeCounter < 500)
        {
            drawBackHills(x1, x2, y, 100);                      //draw Greenhills
            if (fadeCounter > 400 && fadeCounter < 500)			//sonnenuntergang
            {
                drawBackCanion(x1, x2, y, fadeCounter-400);
            }
        }

        if (fadeCounter >= 500 && fadeCounter < 600)
        {
            drawBackCanion(x1, x2, y, 100);                     //canion
            if (fadeCounter > 500 && fadeCounter < 600)			//weihnachten
            {
                drawBackODC(x1, x2, y, fadeCounter-500);
            }
        }

        // This last band includes 700, so the final ODC scene stays drawn when the counter stops
        // there. Above 700 no band matches and nothing is drawn.
        if (fadeCounter >= 600 && fadeCounter <= 700)
        {
            drawBackODC(x1, x2, y, 100);
            if (fadeCounter > 600 && fadeCounter < 700)			//weihnachten
            {
                drawBackODC(x1, x2, y, fadeCounter-600);
            }
        }
    }

    /// <summary>
    /// Advances the crossfade one step per call until fadeCounter reaches wb * 100, so wb is the
    /// number of transitions to complete: wb = 3 stops at 300, where the city is fully shown. Each
    /// transition takes 100 calls. Lowering wb leaves the counter where it is, and a wb of 0 or
    /// less stops any advance.
    /// </summary>
    public void updateBack(int wb)
    {
        if (fadeCounter < wb*100)
        {
            ++fadeCounter;
        }
    }
}
