/*
 * Runs as a camera image effect, in the editor too. Each frame it sends the ramp texture, ramp
 * offset and saturation to the material supplied by ImageEffectBase, then blits the source image
 * through that material into the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LerpGrayscaleEffect : ImageEffectBase
{
    //トーンカーブを使用するテクスチャ
    public Texture textureRamp;

    //トーンカーブ（オフセット）
    public float rampOffset;

    public float saturation;

    //このイメージエフェクト時に行う描画
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        //ランプテクスチャをセット
        material.SetTexture("_RampTex", textureRamp);

        //トーンカーブをセット
        material.SetFloat("_RampOffset", rampOffset);


        material.SetFloat("_Saturation", saturation);

        //指定したマテリアルでイメージエフェクトをかける
        Graphics.Blit(source, destination, material);

    }
}
