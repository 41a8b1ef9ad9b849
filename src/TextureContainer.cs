/*
 * Holds one Texture2D reference, set in the Inspector, for other scripts to read.
 */
using UnityEngine;

public class TextureContainer : MonoBehaviour
{
    public Texture2D texture;
}
