using UnityEngine;

/// <summary>
/// Where the hat and glasses sit on a pet, per expression image: posRot holds the anchor x, y
/// and rotation in pet fractions, scale the size factor, both indexed by accessory region.
/// </summary>
public class Placement
{
    public class Image
    {
        public float[] scale = { 1f, 1f };
        public Vector3[] posRot = { new Vector3(0.5f, 0.1f, 0f), new Vector3(0.5f, 0.4f, 0f) };
    }

    public Image[] images = new Image[4];

    public Placement(Character ch)
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i] = new Image();
        }
    }
}
