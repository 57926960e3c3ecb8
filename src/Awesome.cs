/*
 * On wake, shows a random sprite from the pool's awesome list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Awesome : MonoBehaviour
{

    public Image imgAwesome;

    private void Awake()
    {
        imgAwesome.sprite = SpritePool.Instance.spAwesomes[Random.Range(0, SpritePool.Instance.spAwesomes.Count)];
    }


}
