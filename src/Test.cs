/*
 * Tints the image red on a fresh copy of its material, leaving the shared material unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public Image test;

    void Start()
    {
        Material _mat = new Material(test.material);
        test.material = _mat;
        _mat.color = Color.red;
    }
}
