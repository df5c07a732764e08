/*
 * Pooled burst shown when an enemy block is destroyed. Create reuses an inactive instance from the
 * static effectList or clones the prototype. It copies the block's parent, position, sprite, scale
 * and particle material, activates the burst and plays a sound. OnEnable resets the sprite and
 * starts a bouncing scale-up to twice its size with a random spin. Update then lifts the sprite
 * along positionYCurve and lowers alpha until the object turns itself off, which returns it to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyExplosion : MonoBehaviour
{
    public static EnemyExplosion original;
    public SpriteRenderer sprite;
    public ParticleSystem particle;

    void Start()
    {
    }

    void OnEnable()
    {
        // At alphaMoveSpeed 1, alpha drops below 1 only after 4 seconds and reaches the -10 cutoff
        // after 15.
        alpha = 5;
        timer = 0;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        Hashtable param = new Hashtable();
        // The target is taken from the sprite scale at the moment of enabling; Create sets that
        // from the block before activating, so the sprite grows to twice the block's x and y.
        param.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.easeOutBounce);
        param.Add("time", 0.3f);
        iTween.ScaleTo(sprite.gameObject, param);

        param = new Hashtable();
        param.Add("z", Random.Range(-180, 180));
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.easeOutBack);
        param.Add("time", 0.3f);
        iTween.RotateTo(sprite.gameObject, param);
    }

    private const float alphaMoveSpeed = 1.0f;
    public static List<EnemyExplosion> effectList = new List<EnemyExplosion>();
    public AnimationCurve positionYCurve;
    float timer = 0;

    private readonly Vector2 goalScale = new Vector2(2.0f, 2.0f);
    float alpha = 5.0f;

    void Update()
    {
        // Deactivating returns the instance to the pool, because Create picks inactive entries.
        if (alpha <= -10.0f)
            gameObject.SetActive(false);

        timer += Time.deltaTime;
        // The curve is sampled on time since enabling and scaled by 800 to give a local upward
        // offset.
        sprite.transform.localPosition = Vector3.up * positionYCurve.Evaluate(timer) * 800.0f;
        alpha -= alphaMoveSpeed * Time.deltaTime;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    void OnDestroy()
    {
        // Removing the entry keeps destroyed instances out of the static pool.
        effectList.Remove(this);
    }

    public static void Create(Block block)
    {
        if (original == null)
            original = FindObjectsOfTypeIncludingAssets(typeof(EnemyExplosion))[0] as EnemyExplosion;

        EnemyExplosion effect = null;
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
        effect.sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(block.sprite.sprite.name);
        effect.sprite.transform.localScale = block.sprite.transform.localScale;
        effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySe("EnemyExplosion", true);
    }
}
