using UnityEngine;

/// <summary>
/// The site that hosts the game, set in the scene.
/// </summary>
public class WebManager : CustomUnitySingletonPersistent<WebManager>
{
    public enum Cobrands { none, fog, myPlayYard, y8 }

    public Cobrands cobrand = Cobrands.none;
}
