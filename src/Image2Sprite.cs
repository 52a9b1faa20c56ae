using UnityEngine;
using System.IO;



/// <summary>
/// Image转sprite
/// </summary>
public class Image2Sprite
{
	public static Sprite LoadNewSprite(string FilePath, float PixelsPerUnit = 100.0f)
	{
		
		// Load a PNG or JPG image from disk to a Texture2D, assign this texture to a new sprite and return its reference
		
		Sprite NewSprite = new Sprite();
		// When the file is missing, the empty sprite created above is returned rather than null.
		if (File.Exists(FilePath))
		{
			Texture2D SpriteTexture;
			byte[] FileData = File.ReadAllBytes (FilePath);
			// The 2x2 size is only a placeholder. LoadImage replaces it with the decoded image's
			// own width and height.
			SpriteTexture = new Texture2D(2, 2);
			SpriteTexture.LoadImage(FileData);
			// The pivot (0,0) is the bottom-left corner, not the centre.
			NewSprite = Sprite.Create(SpriteTexture, new Rect(0, 0, SpriteTexture.width, SpriteTexture.height), new Vector2(0, 0), PixelsPerUnit);
		}
		
		return NewSprite;
	}
}
