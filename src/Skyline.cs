using UnityEngine;

// The menu's background: a sky and a city skyline that scroll slowly to the left.
public class Skyline : MonoBehaviour
{
    public Texture2D sky;
    public Texture2D skyline;

    float skyX;
    float skylineX;

    public void CustomUpdate()
    {
        skyX -= 0.2f;
        skylineX -= 0.5f;
        if (skyX <= -sky.width) { skyX += sky.width; }
        if (skylineX <= -skyline.width) { skylineX += skyline.width; }
    }

    public void Draw()
    {
        for (int x = (int)skyX; x < 1280; x += sky.width)
        {
            Main.Draw(sky, new Vector2(x, 0));
        }
        for (int x = (int)skylineX; x < 1280; x += skyline.width)
        {
            Main.Draw(skyline, new Vector2(x, 720 - skyline.height));
        }
    }
}
