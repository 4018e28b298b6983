/*
 * Caches one Material for each head image name, built from the texture on first request. The
 * callback then runs synchronously with the caller's data.
 */
using System.Collections.Generic;
using UnityEngine;

// The head images (Resources/HeadIcon/<image>), each in a Material made once.
public class ImageManager
{
    private static ImageManager instance;
    private Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public static ImageManager Instance()
    {
        if (instance == null)
        {
            instance = new ImageManager();
        }
        return instance;
    }

    // no image: no callback
    public void GetMaterial(string image, MaterialLoadedDelegate callback, object data)
    {
        Material material;
        if (!materials.TryGetValue(image, out material))
        {
            // A missing texture is not cached, so each later request for it tries Resources.Load
            // again.
            Texture2D texture = Resources.Load("HeadIcon/" + image) as Texture2D;
            if (texture == null)
            {
                return;
            }
            material = new Material();
            material.mainTexture = texture;
            materials[image] = material;
        }
        callback(material, data);
    }
}
