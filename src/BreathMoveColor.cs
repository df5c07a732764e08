/*
 * Makes a SpriteRenderer's color pulse back and forth between its starting color and aimColor on a
 * cosine curve, completing speed cycles per second.
 */
using UnityEngine;
using System;

public class BreathMoveColor : MonoBehaviour
{
    public Color aimColor;                   // 目指す色
    public SpriteRenderer spriteRendererTarget;         // 対象のSpriteRenderer
    private Action<Color> updateSprite = null;
    public float animationCurve;
    private Color defaultColor;              // 元々の色
    public float speed;                      // スピード

    // Use this for initialization
    void Start()
    {
        // デフォルトの色を記録
        InitColor();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateColor();
    }

    /// <summary>
    /// The setter is hooked only when a target exists; without one, updateSprite stays null and
    /// Update changes nothing.
    /// </summary>
    private void InitColor()
    {
        if (spriteRendererTarget != null)
        {
            updateSprite = UpdateUISprite;
            defaultColor = spriteRendererTarget.color;
        }
    }

    void UpdateColor()
    {
        // animationCurve is the phase in radians and grows by 2π per second times speed.
        animationCurve += Time.deltaTime * Mathf.PI * 2f * speed;

        // Pulls the phase back so it stays bounded in size.
        if (animationCurve > 314.15927f)
        {
            animationCurve -= 314.15927f;
        }

        float cos = Mathf.Cos(animationCurve);
        // The two weights always sum to 1: at phase 0 cos is 1 and the default color shows, at
        // phase π cos is -1 and aimColor shows.
        float defaultWeight = 0.5f + cos * 0.5f;
        float aimWeight = 0.5f - cos * 0.5f;
        Color col = defaultColor * defaultWeight + aimColor * aimWeight;

     
        if (updateSprite!=null)updateSprite(col);
    }

    private void UpdateUISprite(Color color)
    {
        this.spriteRendererTarget.color = color;
    }
}
