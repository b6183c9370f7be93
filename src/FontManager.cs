/*
 * Maps language codes to fonts through a lazily found or instantiated singleton; GetFont returns
 * the first entry whose code matches exactly, else defaultFont.
 */
using UnityEngine;

public class FontManager : MonoBehaviour
{
	[System.Serializable]
	public class FontEntry
	{
		public string languageCode = null;
		public Font font = null;
	}
	public FontEntry[] fonts = new FontEntry[0];
	public Font defaultFont = null;

	public static FontManager Instance
	{
		get
		{
			// ReferenceEquals skips Unity's overloaded null check, so a destroyed instance still
			// counts as set and is returned.
			if (object.ReferenceEquals(instance, null))
			{
				instance = UnityEngine.Object.FindObjectOfType<FontManager>();
				if (object.ReferenceEquals(instance, null))
				{
					// With no FontManager in the scene, a copy of the Resources prefab named Font
					// Manager is created.
					FontManager prefab = Resources.Load<FontManager>("Font Manager");
					instance = Instantiate(prefab);
				}
			}
			return instance;
		}
	}
	private static FontManager instance = null;

	public Font GetFont(string languageCode)
	{
		for (int i = 0; i < fonts.Length; i++)
		{
			if (fonts[i].languageCode == languageCode)
			{
				return fonts[i].font;
			}
		}
		return defaultFont;
	}
}
