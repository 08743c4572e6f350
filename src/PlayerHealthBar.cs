/*
 * Shows the player's health as two GUITextures, a bar and its background, that fade in when health
 * drops more than 5 below the registered maximum and fade out once it recovers. Awake finds the
 * HealthBar and HealthBG children, records the full bar width and hides both textures. Register
 * must then supply a Health so that maxHP is set before UpdateHealth divides by it. UpdateHealth
 * resizes the bar, pulses its color while healing, and starts FadeHP when visibility should
 * change; FadeHP sets onScreen and runs LerpAlpha on both textures.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerHealthBar : MonoBehaviour
{
    public bool onScreen;
    private float maxHP;
    private Health health;
    private Transform myTransform;
    public GUITexture guiBar;
    public GUITexture guiBG;
    private float maxAlphaBar;
    private float maxAlphaBG;
    private float maxBarWidth;
    private float fadeDuration = 1.0f;
    private Color normalBarColor = new Color(0.7843f, 0.0f, 0.0f, 1.0f);
    private Color healingBarColor = new Color(0.0509f, 0.3882f, 0.0f, 1.0f);
    /// <summary>
    /// Half the healing pulse period: the color goes normal → healing → normal once every second.
    /// </summary>
    private float duration = 0.5f;

    public virtual void Awake()
    {
        myTransform = (Transform)GetComponent(typeof(Transform));
        guiBar = (GUITexture)myTransform.Find("HealthBar").GetComponent(typeof(GUITexture));
        guiBG = (GUITexture)myTransform.Find("HealthBG").GetComponent(typeof(GUITexture));
        maxAlphaBar = guiBar.color.a;
        maxAlphaBG = guiBG.color.a;
		Color localColor = guiBar.color;
        localColor.a = 0;
		guiBar.color = localColor;
		localColor = guiBG.color;
		localColor.a = 0;
		guiBG.color = localColor;
        maxBarWidth = guiBar.pixelInset.width;
        guiBar.color = new Color(normalBarColor.r, normalBarColor.g, normalBarColor.b, 0);
    }

    public virtual void Register(Health playerHealth)
    {
        health = playerHealth;
        // The maximum is whatever health the player has at registration, so registering while hurt
        // lowers every later ratio and threshold.
        maxHP = health.health;
        UpdateHealth(health.health);
    }

    public virtual void UpdateHealth(float newHp)
    {
        float ratio;
        // Width follows the health ratio, clamped to 0–128 pixels. With maxHP 100 and a full width
        // of 128, 60 HP gives 76.8 pixels.
        float posScale = Mathf.Clamp(newHp / maxHP * maxBarWidth, 0f, 128f);
        Rect localPixelInset = guiBar.pixelInset;
		localPixelInset.width = posScale;
		guiBar.pixelInset = localPixelInset;
        // The bar pulses only while healing is active and health is below the maximum; otherwise
        // it snaps back to the normal red.
        if (health.beingHealed && !(newHp >= maxHP))
        {
            ratio = Mathf.PingPong(Time.time, duration) / duration;
            guiBar.color = Color.Lerp(normalBarColor, healingBarColor, ratio);
        }
        else
        {
            if (guiBar.color != normalBarColor)
                guiBar.color = normalBarColor;
        }
        // With maxHP 100, health of 95 or more hides the bar and 94 or less shows it. Checking
        // onScreen avoids restarting the same fade on every update.
        if (!(newHp < maxHP - 5))
        {
            if (onScreen)
                StartCoroutine(FadeHP(false));
        }
        else
        {
            if (!onScreen)
                StartCoroutine(FadeHP(true));
        }
    }

    public virtual IEnumerator FadeHP(bool dir)
    {
        // A fade-out waits while the bar still shows a healing tint, so the bar stays visible
        // until the pulse has stopped.
        while (guiBar.color != normalBarColor && !dir)
            yield return null;
        // Health that dropped again while this fade-out waited keeps the bar on screen.
        if (!dir && health.health < maxHP - 5)
            yield break;
        // onScreen is set before the fades start, so UpdateHealth will not start another FadeHP in
        // the same direction.
        onScreen = dir;
        StartCoroutine(LerpAlpha(guiBG, onScreen));
        StartCoroutine(LerpAlpha(guiBar, onScreen));
    }

    /// <summary>
    /// Moves alpha between 0 and 0.5 over fadeDuration; each fade keeps its own timeLeft, from 1.
    /// At timeLeft 0.5, a fade-in gives alpha 0.25.
    /// </summary>
    public virtual IEnumerator LerpAlpha(GUITexture guiElement, bool direction)
    {
        float timeLeft = 1.0f;
        float alpha;
        for (;;)
        {
            if (direction)
            {
                if (!(guiElement.color.a >= 0.5f))
                {
                    timeLeft -= Time.deltaTime;
                    alpha = timeLeft / fadeDuration;
					Color guiColor = guiElement.color;
					// As timeLeft falls from 1 to 0, the alpha rises from 0 to 0.5, and the loop
					// stops once it reaches 0.5.
					guiColor.a = 0.5F - alpha / 2;
					guiElement.color = guiColor;
                }
                else
                {
                    break;
                }
            }
            else
            {
                if (!(guiElement.color.a <= 0))
                {
                    timeLeft -= Time.deltaTime;
                    alpha = timeLeft / fadeDuration;
					Color guiColor2 = guiElement.color;
					// The fade-out mirrors the fade-in, going from 0.5 down to 0 and ending once
					// the alpha is at or below zero.
					guiColor2.a = alpha / 2;
					guiElement.color = guiColor2;
                }
                else
                {
                    break;
                }
            }
            yield return null;
        }
    }

    public virtual void Main()
    {
    }
}
