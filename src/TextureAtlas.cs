/*
 * Returns the first non-null texture in the array whose name matches exactly, or null when none
 * matches or the array is empty.
 */
using UnityEngine;

public class TextureAtlas : MonoBehaviour
{
    public Texture[] textureArray;
    public Texture GetTexture(string name)
    {

        if (textureArray ==null || textureArray.Length <=0)
        {
            return null;
        }
        for (int i = 0; i < textureArray.Length;i++)
        {
            if (null != textureArray[i] && textureArray[i].name.Equals(name))
            {
                return textureArray[i];
            }
        }
        return null;
    }

}
