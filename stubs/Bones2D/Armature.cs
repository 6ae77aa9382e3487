// Stand-in for the Bones2D runtime (Bones2D.Armature): swaps the texture of a named slot of the armature's hierarchy.
using UnityEngine;

namespace Bones2D
{
    [ExecuteInEditMode, DisallowMultipleComponent]
    public class Armature : MonoBehaviour
    {
        public void ChangeSpriteFrame(string spriteFrameName, Texture texture, Material mat = null, bool useMaterialBlock = true)
        {
            ChangeTexture(spriteFrameName, texture, mat);
        }

        public void ChangeSpriteMesh(string spriteMeshName, Texture texture, Material mat = null, bool useMaterialBlock = true)
        {
            ChangeTexture(spriteMeshName, texture, mat);
        }

        // A sprite slot gets a sprite of the whole texture (same pivot and pixels per unit); any
        // other renderer gets the texture on its material.
        private void ChangeTexture(string slotName, Texture texture, Material mat)
        {
            Transform slot = null;
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                if (t.name == slotName)
                {
                    slot = t;
                    break;
                }
            }
            Renderer render = slot != null ? slot.GetComponent<Renderer>() : null;
            if (render == null || texture == null)
            {
                return;
            }
            SpriteRenderer spriteRender = render as SpriteRenderer;
            Texture2D tex2D = texture as Texture2D;
            if (spriteRender != null && tex2D != null)
            {
                Sprite old = spriteRender.sprite;
                Vector2 pivot = old != null ? new Vector2(old.pivot.x / old.rect.width, old.pivot.y / old.rect.height) : new Vector2(0.5f, 0.5f);
                spriteRender.sprite = Sprite.Create(tex2D, new Rect(0f, 0f, tex2D.width, tex2D.height), pivot, old != null ? old.pixelsPerUnit : 100f);
                return;
            }
            if (mat != null)
            {
                render.material = mat;
            }
            render.material.mainTexture = texture;
        }
    }
}
