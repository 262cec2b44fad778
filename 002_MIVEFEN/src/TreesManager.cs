/*
 * Unity component holding a public GameObject array; its Awake does nothing.
 */
using UnityEngine;

public class TreesManager : MonoBehaviour {

    public GameObject[] tree;
    

    void Awake() {
    }
}
