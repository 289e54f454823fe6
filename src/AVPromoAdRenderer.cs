using UnityEngine;

/// <summary>
/// The game-over promo slot: showing it enables the renderer, which picks the slot's house ad as
/// AVAdRenderer does for any slot.
/// </summary>
public class AVPromoAdRenderer : AVAdRenderer
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
