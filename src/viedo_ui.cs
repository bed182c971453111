/*
 * Tweens a progress fill to step × 0.3 over one second as steps advance; for example, step 2 fills
 * to 0.6.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class viedo_ui : MonoBehaviour
{
    public Image imgfill;
    void Start()
    {

    }

    void Update()
    {

    }

    public void Nextstep(int step)
    {
        DOTween.To(() => imgfill.fillAmount, x => imgfill.fillAmount = x, step * 0.3f, 1.0f);
    }

}
