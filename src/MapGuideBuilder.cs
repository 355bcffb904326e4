/*
 * Editor tool for placing numbered guide markers on a map background and saving their positions to
 * text files. Update raycasts the mouse each frame: a left click on empty background creates a
 * guide, a left drag moves one, and a right click deletes one, and each change renumbers
 * guideList. Save and Load share a line-based file format under the project's Resources/MapGuide
 * folder. Load records the file name in PlayerPrefs so that Start can reopen it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;

public class MapGuideBuilder : MonoBehaviour
{
    public UIPanel panel;
    public UITexture bgTexture;
    public GameObject guidePrefab;
    public BoxCollider textureCollider;
    public Camera uiCamera;
    /// <summary>
    /// Key under which Load remembers the last file. Awake appends "_m" in scenes whose name
    /// contains "Mobile", so the two kinds of scene remember separate files.
    /// </summary>
    public string playerPrefsName = "lastMapGuideName";

    // 각각 추가된 가이드가 들어있음
    public List<GameObject> guideList;

    /// <summary>
    /// Scene objects that Load repositions rather than creates. Save writes them as the third,
    /// fourth and optional fifth rows of the file.
    /// </summary>
    public GameObject prevChapterGuide;
    public GameObject nextChapterGuide;
    public GameObject facebookNativeAdGuide;

    public UILabel fileNameLabel;
    public UILabel bgNameLabel;

    public Texture[] textures;

    /// <summary>
    /// The guide being dragged. It is set while the left button is held over a guide, and cleared
    /// on a left release over the background or when the ray hits a UIButton.
    /// </summary>
    GameObject hitObj = null;

    void Awake()
    {
        // The first UITexture found is taken as the background, and it needs a BoxCollider for
        // Update's raycasts.
        panel = FindObjectOfType(typeof(UIPanel)) as UIPanel;
        bgTexture = FindObjectOfType(typeof(UITexture)) as UITexture;
        textureCollider = bgTexture.GetComponent<BoxCollider>();
        ResetTextureColliderSize();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Mobile"))
            playerPrefsName += "_m";

        textures = Resources.LoadAll<Texture>("map_bg");
    }

    void Start()
    {
        // Opens the remembered file if there is one, otherwise the first TextAsset under
        // Resources/MapGuide. If there is none, it picks a default file name and background name
        // and saves, so that a file exists.
        string lastFileName = PlayerPrefs.GetString(playerPrefsName, string.Empty);
        if (lastFileName != string.Empty)
        {
            fileNameLabel.text = lastFileName;
            Load();
        }
        else
        {
            TextAsset[] ta = Resources.LoadAll<TextAsset>("MapGuide");

            if (ta.Length == 0)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Mobile"))
                    fileNameLabel.text = "m_guide_1";
                else
                    fileNameLabel.text = "w_guide_1";

                bgNameLabel.text = "map_1";

                Save();
            }
            else
            {
                fileNameLabel.text = ta[0].name;
                Load();
            }
        }
    }

    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        Ray ray = uiCamera.ScreenPointToRay(mousePos);
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * 100.0f, Color.red);

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            UIButton btn = hit.collider.GetComponent<UIButton>();
            // Hits on UIButton colliders belong to the tool's own buttons, and they also end any
            // drag in progress.
            if (btn != null)
            {
                hitObj = null;
                return;
            }

            Debug.Log(hit.collider.name);

            // Markers are recognised by collider name. ResetGuideName renames guides to guide_N,
            // which keeps them matching "guide".
            if (hit.collider.name.Contains("guide") || hit.collider.name.Contains("Chapter") || hit.collider.name.Contains("Facebook"))
            {
                if (Input.GetMouseButtonDown(1))
                {
                    // Removes the marker and renumbers the rest, so the labels stay 1 to N in list
                    // order.
                    guideList.Remove(hit.collider.gameObject);

                    Destroy(hit.collider.gameObject);

                    ResetGuideName();

                    return;
                }
                else if (Input.GetMouseButton(0))
                {
                    // Over a marker, the hit point moves it without snapping. Keeping it in hitObj
                    // lets the drag continue when the cursor slips onto the background.
                    hit.collider.transform.position = hit.point;
                    hitObj = hit.collider.gameObject;
                }
            }
            else
            {
                if (hitObj != null)
                {
                    if (Input.GetMouseButton(0))
                    {
                        // Over the background, a dragged guide snaps to whole world units; for
                        // example, a hit at (12.6, -3.4) becomes (13, -3, 0).
                        Vector3 newPos = hit.point;

                        newPos.x = (float)Mathf.RoundToInt(newPos.x);
                        newPos.y = (float)Mathf.RoundToInt(newPos.y);
                        newPos.z = 0.0f;

                        hitObj.transform.position = newPos;
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        hitObj = null;
                    }

                    ResetGuideName();
                    return;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    UISprite guide = CreateGuide();
                    Vector3 newPos = hit.point;
                    newPos.z = 0.0f;
                    guide.transform.position = newPos;

                    // Rounds in the background's local space, which is the space Save records, so
                    // a click at local (101.7, 45.2) is stored as 102,45.
                    Vector3 pos = guide.transform.localPosition;
                    pos.z = -10.0f;
                    pos.x = (float)Mathf.RoundToInt(pos.x);
                    pos.y = (float)Mathf.RoundToInt(pos.y);
                    guide.transform.localPosition = pos;

                    guideList.Add(guide.gameObject);

                    ResetGuideName();
                }
            }
        }
    }

    void ResetTextureColliderSize()
    {
        Vector3 size = new Vector3(bgTexture.width, bgTexture.height, 1.0f);
        textureCollider.size = size;
    }

    void ResetGuideName()
    {
        // Names are 0-based (guide_0) while labels are 1-based, and world z is flattened to 0.
        // Each guide needs a child UILabel.
        for (int i = 0; i < guideList.Count; ++i)
        {
            guideList[i].name = string.Format("guide_{0}", i);

            UILabel label = guideList[i].GetComponentInChildren<UILabel>();
            label.text = (i + 1).ToString();
            
            Vector3 pos = guideList[i].transform.position;
            pos.z = 0.0f;
            guideList[i].transform.position = pos;
        }
    }

    UISprite CreateGuide()
    {
        GameObject guide = Instantiate(guidePrefab) as GameObject;
        // Parenting to the background makes localPosition relative to it, which is what Save
        // writes and Load restores. The name "guide" lets Update's raycast treat the new object as
        // a marker.
        guide.transform.parent = bgTexture.transform;
        UISprite sprite = guide.GetComponent<UISprite>();
        sprite.MakePixelPerfect();
        sprite.name = "guide";
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Mobile"))
        {
            sprite.width = 50;
            sprite.height = 46;
        }
        else
        {
            sprite.width = 50;
            sprite.height = 46;
        }
        return sprite;
    }

    /// <summary>
    /// Writes the file that Load reads: the background name, the guides' local "x,y" points, then
    /// the chapter guides and the Facebook ad guide.
    /// </summary>
    void Save()
    {
        List<string> points = new List<string>();
        for (int i = 0; i < guideList.Count; ++i)
            points.Add(PointString(guideList[i]));

        // Example file: "map_3", then "10,20;30,-5", then "0,100", then "0,-100". Guides are
        // joined by ';' in guideList order, so that order sets their numbering on reload.
        string saveString = bgNameLabel.text + "\n" + string.Join(";", points.ToArray())
            + "\n" + PointString(prevChapterGuide) + "\n" + PointString(nextChapterGuide);
        if (facebookNativeAdGuide != null)
            saveString += "\n" + PointString(facebookNativeAdGuide);

        writeStringToFile(saveString, fileNameLabel.text + ".txt");
    }

    string PointString(GameObject guide)
    {
        Vector3 pos = guide.transform.localPosition;
        // Invariant culture keeps '.' as the decimal separator, so ',' can separate fields and
        // Load parses the same text; (12.5, -3) gives "12.5,-3".
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", pos.x, pos.y);
    }

    void Load()
    {
        string saveString = readStringFromFile(fileNameLabel.text + ".txt");
        Debug.Log(saveString);
        // A missing file leaves the current guides and background untouched.
        if (saveString == null)
            return;

        for (int i = 0; i < guideList.Count; ++i)
        {
            GameObject.Destroy(guideList[i].gameObject);
        }
        guideList.Clear();

        string[] lines = saveString.Split('\n');
        string bgName = lines[0];
        Debug.Log(bgName);
        ChangeTexture(bgName);

        // Each "x,y" entry becomes a new guide at local (x, y, -10).
        string[] points = lines[1].Split(';');

        for (int i = 0; i < points.Length; ++i)
        {
            string[] pointString = points[i].Split(',');
            
            float x = Convert.ToSingle(pointString[0], System.Globalization.CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(pointString[1], System.Globalization.CultureInfo.InvariantCulture);

            Vector3 pos = new Vector3(x, y, -10);
            UISprite sprite = CreateGuide();

            sprite.transform.localPosition = pos;
            
            guideList.Add(sprite.gameObject);
        }

        // Chapter and ad rows are optional: a missing or empty row leaves that object where it is.
        // WriteLine's trailing line break makes the split end with an empty element, and these
        // checks skip it.
        if (lines.Length > 2)
        {
            string pointString = lines[2];
            if (!string.IsNullOrEmpty(pointString))
            {
                string[] splittedString = pointString.Split(',');
                float x = Convert.ToSingle(splittedString[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = Convert.ToSingle(splittedString[1], System.Globalization.CultureInfo.InvariantCulture);

                Vector3 pos = new Vector3(x, y, -10);

                prevChapterGuide.transform.localPosition = pos;
            }
        }

        if (lines.Length > 3)
        {
            string pointString = lines[3];
            if (!string.IsNullOrEmpty(pointString))
            {
                string[] splittedString = pointString.Split(',');
                float x = Convert.ToSingle(splittedString[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = Convert.ToSingle(splittedString[1], System.Globalization.CultureInfo.InvariantCulture);

                Vector3 pos = new Vector3(x, y, -10);

                nextChapterGuide.transform.localPosition = pos;
            }
        }

        if (lines.Length > 4)
        {
            string pointString = lines[4];
            if (!string.IsNullOrEmpty(pointString))
            {
                string[] splittedString = pointString.Split(',');
                float x = Convert.ToSingle(splittedString[0], System.Globalization.CultureInfo.InvariantCulture);
                float y = Convert.ToSingle(splittedString[1], System.Globalization.CultureInfo.InvariantCulture);

                Vector3 pos = new Vector3(x, y, -10);

                if (facebookNativeAdGuide != null)
                    facebookNativeAdGuide.transform.localPosition = pos;
            }
        }

        ResetGuideName();

        // Only a load that found its file is remembered for Start; Save does not update this key.
        PlayerPrefs.SetString(playerPrefsName, fileNameLabel.text);
    }

    void ChangeTexture(string name)
    {
        Texture tex = null;

        // The last match wins. An unknown name falls back to the first texture, and bgNameLabel is
        // corrected to the name actually used.
        for (int i = 0; i < textures.Length; ++i)
        {
            if (name == textures[i].name)
            {
                tex = textures[i];
            }
        }

        if (tex == null)
            tex = textures[0];

        bgNameLabel.text = tex.name;
        bgTexture.mainTexture = tex;

        // Heights keep the texture's aspect ratio using integer arithmetic. A 1024x2048 texture
        // gets 480x960 in Mobile scenes, and height 760*2048/1024 = 1520 otherwise, with the width
        // left as it was.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Mobile"))
        {
            bgTexture.width = 480;
            bgTexture.height = 480 * tex.height / tex.width;
        }
        else
        {
            bgTexture.height = 760 * tex.height / tex.width;
        }

        // The collider must match the new size so that raycasts hit the whole background.
        ResetTextureColliderSize();
    }

    #region File Client

    public void writeStringToFile(string str, string filename)
    {
        string path = pathForDocumentsFile(filename);
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(file);

        sw.WriteLine(str);

        sw.Close();
        file.Close();
    }

    public string readStringFromFile(string filename)
    {
        string path = pathForDocumentsFile(filename);

        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file);

            string str = null;

            str = sr.ReadToEnd();

            sr.Close();
            file.Close();

            return str;
        }

        return null;
    }

    public string pathForDocumentsFile(string filename)
    {
        // Application.dataPath is the project's Assets folder in the editor, so saved files land
        // where Resources.LoadAll in Start finds them.
        string path = Application.dataPath;
        path += "/Resources/MapGuide/";

        return Path.Combine(path, filename);
    }

    #endregion

    public void OnFileNameButtonClicked()
    {
        Debug.Log("OnFileNameButtonClicked");
        // The string form of StartCoroutine is what lets StopCoroutine by name end an earlier
        // input session, so only one label takes typing at a time.
        StopCoroutine("InputCoroutine");
        StartCoroutine("InputCoroutine", fileNameLabel);
    }

    public void OnLoadButtonClicked()
    {
        Load();
    }

    public void OnSaveButtonClicked()
    {
        Save();
    }

    public void OnBGNameButtonClicked()
    {
        StopCoroutine("InputCoroutine");
        StartCoroutine("InputCoroutine", bgNameLabel);
    }

    public void OnChangeBGButtonClicked()
    {
        ChangeTexture(bgNameLabel.text);
    }

    IEnumerator InputCoroutine(object obj)
    {
        // Edits the label in place each frame from Input.inputString. Backspace drops the last
        // character, and a typed newline or carriage return ends the session. Escape or Return
        // key-up also ends it, without undoing what was typed.
        UILabel label = (UILabel)obj;

        while (true)
        {
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Return))
            {
                break;
            }

            string inputString = Input.inputString;

            for (int i = 0; i < inputString.Length; ++i)
            {
                char c = inputString[i];

                if (c == "\b"[0])
                {
                    if (label.text.Length != 0)
                    {
                        label.text = label.text.Substring(0, label.text.Length - 1);
                    }
                }
                else if (c == "\n"[0] || c == "\r"[0])
                {
                    yield break;
                }
                else
                {
                    label.text += c;
                }
            }

            yield return null;
        }
    }
}

/// <summary>
/// Plain holder. The constructor stores the given list reference, so later changes to that list
/// show through positionList.
/// </summary>
public class MapGuideData
{
    public string fileName;
    public string bgTextureName;
    public List<Vector3> positionList;

    public MapGuideData(string fileName, string bgTextureName, List<Vector3> positionList)
    {
        this.fileName = fileName;
        this.bgTextureName = bgTextureName;
        this.positionList = positionList;
    }
}
