/*
 * Handles touch selection of one option of a Query. Each frame it casts a ray from the first touch
 * point. If the hit object's name matches this object's, it plays a sound, highlights this option
 * through Owner and stores ID as the selection. After one second, it asks the ScriptReader to
 * advance. The clicked flag stops this option from being selected repeatedly.
 */
using UnityEngine;

public class MobileQueryTouch : MonoBehaviour {
    public AudioSource Source; /// 点击到文本后的发出的声音
    public Query Owner;  
    public int ID; /// 对应查询的ID
    public IngameMenu ingameMenu; /// 暂停菜单
    private Vector3 touchPosWorld; //要获取摸的是什么东西
    private bool clicked; //用于防止进一步的点击
    private ScriptReader scriptReader;

    // Use this for initialization
    void Start() {
        // Requires an object named OpeningController_Mobile that carries a ScriptReader.
        scriptReader = GameObject.Find("OpeningController_Mobile").GetComponent<ScriptReader>();
    }

    // Update is called once per frame
    void Update() {
        if (ingameMenu && ingameMenu.IsMenuOpen)
        { return; }
        if (Input.touchCount > 0)
        {
            touchPosWorld = Input.GetTouch(0).position;
            // A z of 9 sets how far in front of the camera the screen point becomes a world point;
            // the ray then runs along world +Z from there.
            touchPosWorld.z = 9f;
            touchPosWorld = Camera.main.ScreenToWorldPoint(touchPosWorld);

            RaycastHit hitInfo;
            Physics.Raycast(touchPosWorld, Vector3.forward, out hitInfo, 1000);
            if (hitInfo.collider != null)
            { //raycast检测到碰撞
                GameObject touchedObject = hitInfo.transform.gameObject;
                // Matching is by GameObject name, so any object sharing this name would also
                // trigger this option.
                if (touchedObject.name == name && !clicked && scriptReader && scriptReader.AllowInput)
                //当点击的是这个GameObject&&这个MonoBehaviour是允许点击的&&这个MonoBehaviour不为null
                { //如果点击的就是当前点击的选项（当前挂载这个MonoBehaviour的GameObject）
                    Source.Play();
                    clicked = true; //不能继续点击
                    Owner.Select(ID); //选中当前选项 让其他选项恢复颜色
                    Owner.SelectedQueryID = ID; //把ID更改为当前ID
                    Invoke("OpenNextSentence", 1f); //延时一秒 再打开下一句
                }
            }
        }
    }

    private void OpenNextSentence()
    {
        // clicked is reset only when there is no ScriptReader; after a successful advance it stays
        // true.
        if (scriptReader) scriptReader.TryNextSentence();
        else clicked = false;

    }
}
