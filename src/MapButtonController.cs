/*
 * Map button that, once the player confirms a return-to-map alert, hands the MapPage scene name to
 * a new Loading prefab instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapButtonController : MonoBehaviour {
    void Start()
    {

    }

    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);

        BackMapAlertPopController backMap = BackMapAlertPopController.CreateAlert();
        backMap.Show((bool value) => {
            // Nothing happens when the alert reports false.
            if(value)
            {
                enabled = false;
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "MapPage";
            }
        });
    }
}
