/*
 * Shows the wave reached and the medals dropped on the defense lose screen, committing each text
 * to its mesh; Home returns to the shop loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemLoseGameDefense : MonoBehaviour {
    public tk2dTextMesh textMeshWave;
    public tk2dTextMesh textMeshmedal;
    public int Wave;
    // Use this for initialization
    void Start () {
        textMeshmedal.text = GameManager.medalDrop.ToString();
        textMeshmedal.Commit();
        textMeshWave.text = Wave.ToString();
        textMeshWave.Commit();
    }


    void OnclickHome()
    {
        SceneManager.LoadScene("LoadingShop");
    }
}
