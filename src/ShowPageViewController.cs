/*
 * Builds the displayed car and handles background switching on the show page. Init keeps a saved
 * car only when the previous scene was DecoraPage. In that case it clones the car in place of the
 * placeholder, rebinds its renderers and mask, and turns decoration sorting orders into depth;
 * otherwise it tints the body. It then applies cached sprites and per-car scale and wheel layout
 * from carParams. Update spins the wheels, and ChangeBgTexture swaps the background texture, music
 * and props according to the toggle's last digit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPageViewController : MonoBehaviour
{
    public Texture[] bgTextures;
    public AudioClip[] bgms;

    public MeshRenderer bg;

    //背景里面的彩蛋
    public GameObject langan;
    public GameObject tree;

    [Header("车子")]
    public Transform car;
    public SpriteRenderer carBody;
    public SpriteRenderer carWin;
    public SpriteRenderer carWheelL;
    public SpriteRenderer carWheelR;

    private Material m_BgMat;

    private int m_Index;

    void Start()
    {
        // Takes this renderer's own material instance so that changing the texture does not affect
        // other users of the material.
        m_BgMat = bg.material;
    }

    public void Init()
    {
        print(Loading.prevSceneName);
        // Arriving from any scene other than DecoraPage discards the saved car and nulls the
        // reference, so the clone branch below runs only on return from decoration.
        if (!Loading.prevSceneName.Equals("DecoraPage") && GameManager.Instance.savedCar)
        {
            DestroyImmediate(GameManager.Instance.savedCar);
            GameManager.Instance.savedCar = null;
        }
        string path = string.Empty;
        //不为空 说明是从装饰页传进来的
        if (GameManager.Instance.savedCar)
        {
            GameObject inst = Instantiate(GameManager.Instance.savedCar);
            // The clone takes the placeholder's parent, local position and name; the placeholder
            // is destroyed and car is repointed to the clone.
            inst.transform.parent = car.parent;
            inst.transform.localPosition = car.localPosition;
            inst.name = car.name;
            Destroy(car.gameObject);
            car = inst.transform;
            car.gameObject.SetActive(true);

            // The renderers are found by child name, so a saved car missing any of these children
            // throws here.
            carWheelL = car.Find("wheel_l").GetComponent<SpriteRenderer>();
            carWheelR = car.Find("wheel_r").GetComponent<SpriteRenderer>();
            carBody = car.Find("car_body").GetComponent<SpriteRenderer>();
            carWin = car.Find("car_win").GetComponent<SpriteRenderer>();

            path = "car/car" + GameManager.Instance.selectCar + "_mask.png";
            // Reads the mask texture that ShowPageManager preloaded under the same path.
            Texture2D mask_tex = BasePageManager.cacheTexture2D[path];
            SpriteMask sm = car.GetComponent<SpriteMask>();
            sm.maskMaterials[0].SetTexture("_MaskTex", mask_tex);
            // Uses 0.01 units per pixel, centred on the origin; for example, a 400x300 texture
            // gives the rect (-2, -1.5, 4, 3).
            sm.maskSize = new Rect(-mask_tex.width * 0.005F, -mask_tex.height * 0.005F, mask_tex.width * 0.01F, mask_tex.height * 0.01F);

            Transform decoraContainer = car.Find("DecoraContainer");
            if (decoraContainer)
            {
                SpriteRenderer[] srs = decoraContainer.GetComponentsInChildren<SpriteRenderer>();
                foreach (var sr in srs)
                {
                    Vector3 localPos = sr.transform.localPosition;
                    // Each sorting order becomes depth: z of 0.01 with order 3 becomes 3, and the
                    // order is then reset to 0. Any z of 0 stays 0.
                    localPos.z = localPos.z * sr.sortingOrder * 100;
                    sr.transform.localPosition = localPos;
                    sr.sortingOrder = 0;
                }
            }
        }
        else
        {
            // selectCar is 1-based, hence the index minus one.
            carBody.color = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1].color;
        }
        // A wheel sprite is assigned only when it is empty, so a saved car keeps its own wheels.
        if (carWheelL.sprite == null)
        {
            path = "car/wheel_1.png";
            carWheelL.sprite = BasePageManager.cacheSprite[path];
            carWheelR.sprite = BasePageManager.cacheSprite[path];
        }
        path = "car/car" + GameManager.Instance.selectCar + "_body.png";
        carBody.sprite = BasePageManager.cacheSprite[path];
        path = "car/car" + GameManager.Instance.selectCar + "_win.png";
        carWin.sprite = BasePageManager.cacheSprite[path];


        CarParams carParams = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1];
        // The car is scaled by carSc and then by 0.9; for example, carSc 1.2 gives 1.08.
        car.localScale = new Vector3(carParams.carSc, carParams.carSc, 1) * 0.9F;
        // Only x and y come from carParams, so each wheel's z depth is kept.
        Vector3 pos = carWheelL.transform.localPosition;
        pos.x = carParams.wheel_l.x;
        pos.y = carParams.wheel_l.y;
        carWheelL.transform.localPosition = pos;
        pos = carWheelR.transform.localPosition;
        pos.x = carParams.wheel_r.x;
        pos.y = carParams.wheel_r.y;
        carWheelR.transform.localPosition = pos;
        carWheelL.transform.localScale = new Vector3(carParams.wheel_sc, carParams.wheel_sc, 1);
        carWheelR.transform.localScale = new Vector3(carParams.wheel_sc, carParams.wheel_sc, 1);
    }

    void Update()
    {
        if (carWheelL)
        {
            // Spins each wheel at 400 degrees per second, clockwise about z, at the same speed
            // whatever the frame rate.
            carWheelL.transform.Rotate(new Vector3(0, 0, -400f) * Time.deltaTime, Space.Self);
        }
        if (carWheelR)
        {
            carWheelR.transform.Rotate(new Vector3(0, 0, -400f) * Time.deltaTime, Space.Self);
        }
    }

    public void ChangeBgTexture(Toggle t)
    {
        // Toggles turned off, and toggles that still have a Lock child, are ignored.
        if (t.isOn && t.transform.Find("Lock") == null)
        {
            // The index is the last character of the toggle's name, so only 0 to 9 work and a name
            // ending in a non-digit throws. The index selects from both bgms and bgTextures.
            int index = int.Parse(t.name.Substring(t.name.Length - 1));
            // m_Index starts at 0, so choosing toggle 0 before any other toggle changes nothing.
            if (index != m_Index)
            {
                m_Index = index;
                AudioManager.Instance.PlayBgMusic(bgms[m_Index], true);
                m_BgMat.SetTexture("_MainTex", bgTextures[index]);

                // Both props are hidden first; then langan shows for indices 0 and 1, and tree
                // shows for index 3.
                langan.SetActive(false);
                tree.SetActive(false);
                if (index == 0 || index == 1)
                {
                    langan.SetActive(true);
                }
                else if(index == 3)
                {
                    tree.SetActive(true);
                }
            }
        }
    }
}
