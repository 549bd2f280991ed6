/*
 * Weather overlay contract: mist sprites and colors, an alpha texture layer, named particle
 * effects and panel depth setup.
 */
using UnityEngine;

public interface IWeatherView
{
    void SetUIPanelDepth();
    void SetMist(Color32 color, string spName);
    void SetAllMistKill();
    void SetMistActive(bool isActive);
    void SetAlphaTextureActive(bool isActive);
    void SetAlphaTextureColor(Color32 color);
    void CreateParticleEffect(string effectName);
    void DestroyEffect();
}
