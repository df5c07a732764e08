/*
 * Pooled flash shown when a block changes type, built like EnemyExplosion but without sound or
 * vertical motion. Create reads the sprite names for the block's changeType and returns when there
 * are none. Otherwise it reuses an inactive instance from the static effectList or clones the
 * prototype, copies the block's placement, scale and particle material, and activates it. OnEnable
 * shrinks the sprite in from twice its size and turns it in from a random angle. Update fades
 * alpha and deactivates the object, returning it to the pool. CheckActive reports whether any
 * pooled flash is still showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TypeChangeEffect:MonoBehaviour
{
    public static TypeChangeEffect original;
    public SpriteRenderer sprite;
    public ParticleSystem particle;

    void Start()
    {
    }

    void OnEnable()
    {
        // At alphaMoveSpeed 15, alpha drops below 1 after about 0.27 seconds and reaches the -10
        // cutoff after 1 second.
        alpha = 5;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        // ScaleFrom animates from the given scale back to the current one, so the sprite goes from
        // 2 back to 1 over 0.3 seconds.
        sprite.transform.localScale = new Vector3(1, 1, 1);
        Hashtable param = new Hashtable();
        param.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.easeInCirc);
        param.Add("time", 0.3f);
        iTween.ScaleFrom(sprite.gameObject, param);

        param = new Hashtable();
        param.Add("z", Random.Range(-180, 180));
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.easeOutCirc);
        param.Add("time", 0.3f);
        // Starts at a random whole angle from -180 to 179 degrees and turns back to zero.
        iTween.RotateFrom(sprite.gameObject, param);
    }

    void OnDestroy()
    {
        effectList.Remove(this);
    }

    private const float alphaMoveSpeed = 15.0f;
    public static List<TypeChangeEffect> effectList = new List<TypeChangeEffect>();
    private readonly Vector2 goalScale = new Vector2(2.0f, 2.0f);
    float alpha = 5.0f;

    void Update()
    {
        if (alpha <= -10.0f)
            gameObject.SetActive(false);

        alpha -= alphaMoveSpeed * Time.deltaTime;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    public static void Create(Block block)
    {
        if (original == null)
            original = FindObjectsOfTypeIncludingAssets(typeof(TypeChangeEffect))[0] as TypeChangeEffect;

        var atributes = block.blockManager.blockAttributeList[block.changeType].spriteNames;
        if (atributes.Count <= 0)
            return;

        TypeChangeEffect effect = null;
        for (int i = 0; i < effectList.Count; i++)
        {
            // A null entry empties the whole pool, and a fresh clone is made instead.
            if (effectList[i] == null)
            {
                effectList.Clear();
                break;
            }

            if (!effectList[i].gameObject.activeSelf)
            {
                effect = effectList[i];
                break;
            }
        }

        if (effect == null)
        {
            effect = Instantiate(original);
            effectList.Add(effect);
        }
        effect.transform.parent = block.transform.parent;
        effect.transform.localScale = original.transform.localScale;
        effect.transform.position = block.transform.position;
        effect.transform.localPosition += Vector3.back * 10.0f;
        // Lists with more than three names are indexed by the block's color, and shorter ones
        // always use the first; with four names and color 2, the third name is used.
        effect.sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(atributes[atributes.Count > 3 ? block.blockColor : 0]);
        effect.sprite.transform.localScale = block.sprite.transform.localScale;
        effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;

        effect.gameObject.SetActive(true);
    }

    public static bool CheckActive()
    {
        for (int i = 0, iCnt = effectList.Count; i < iCnt; i++)
        {
            // Returns true at the first active entry; an empty pool gives false.
            if (effectList[i].gameObject.activeSelf)
                return true;
        }
        return false;
    }
}
