/*
 * Toggles a MeshRenderer between two materials, either on the whole renderer or in one slot of its
 * materials array, using a shared flag that records which material the next call applies.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    [SerializeField]
    Material startMat, mat2;

    [SerializeField]
    MeshRenderer renderer;

    [SerializeField]
    // index -1: 変更は行わない
    // index  n: <MeshRenderer>.materialsのn番目の要素を変更する。
    int index = -1;

    private bool on;

    void Start()
    {
        if(index == -1)
        {
            renderer.material = startMat;
        }
        on = true;
    }

    public void ChangeMaterial()
    {
        renderer.material = on ? mat2 : startMat;
        // Flipping after assignment keeps alternation: the first call applies mat2, the second
        // restores startMat.
        on = !on;
    }

    public void ChangeMaterialColorIndex()
    {
        Material[] materialArray = renderer.materials;
        materialArray[index] = on ? mat2 : startMat;
        // The array is written back because editing the fetched array alone does not update the
        // renderer.
        renderer.materials = materialArray;
        on = !on;
    }
}
