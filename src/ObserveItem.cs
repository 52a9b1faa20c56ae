/*
 * Each tile in ObserveWnd shows one lab object through an orthographic camera that renders into
 * the tile's RawImage. UpdateData binds the window and entity id, sets up the camera from
 * per-entity VLabObjectData settings, and resets the selection and fixed-state UI. A click on the
 * image selects the tile, expands the window and moves the free camera to the object; a
 * double-click switches the best-view target instead. The fixed flag is kept on the model's equip
 * object instance and looked up through entityId on every access. Child parts are found lazily by
 * path under the tile's transform.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;
using Autofac;
using RalvoRo.VLabDataManager;


public class ObserveItem : MonoBehaviour
{
    //实例id（实体id）
    public string entityId;

    //自动取消选择时间
    private const float CAutoUnselectTime = 1f;
    /// <summary>
    /// Counts down in FixedUpdate while the selection came from a click; reaching zero unselects. A
    /// value of zero means no countdown is running.
    /// </summary>
    private float _autoUnselectTime = 0;

    public ObserveWnd wnd;

    RawImage _rawImage;
    Camera _camera;
    /// <summary>
    /// True only when UpdateObserveCamera had to add a Camera itself. OnDestroy uses this to decide
    /// whether to remove the camera.
    /// </summary>
    bool _isAddedCamera;
    RenderTexture _renderTexture;
    GameObject _imageNormal;
    GameObject _imageFixed;
    Button _btnQuXiao;
    Button _btnGuDing;
    Image _imageSelect;
    GameObject _bottom;

    /// <summary>
    /// Set by a click on this tile and cleared by Select(). It decides which rule
    /// updateAutoUnselect applies.
    /// </summary>
    bool _isClickFromUI = false;

    GameObject Bottom
    {
        get
        {
            if (_bottom == null)
            {
                _bottom = transform.Find("Bottom").gameObject;
            }
            return _bottom;
        }
    }

    RawImage RawImage
    {
        get
        {
            if (_rawImage == null)
            {
                _rawImage = transform.Find("Top/Image/RawImage").GetComponent<RawImage>();
            }
            return _rawImage;
        }
    }

    GameObject ImageNormal
    {
        get
        {
            if (_imageNormal == null)
            {
                _imageNormal = transform.Find("Top/BtnNormal").gameObject;
            }
            return _imageNormal;
        }
    }

    GameObject ImageFixed
    {
        get
        {
            if (_imageFixed == null)
            {
                _imageFixed = transform.Find("Top/BtnFixed").gameObject;
            }
            return _imageFixed;
        }
    }

    Image ImageSelect
    {
        get
        {
            if (_imageSelect == null)
            {
                _imageSelect = transform.Find("Top/ImageSelect").GetComponent<Image>();
                // The highlight starts hidden the first time it is looked up.
                _imageSelect.gameObject.SetActive(false);
            }
            return _imageSelect;
        }
    }

    Button BtnQuXiao
    {
        get
        {
            if (_btnQuXiao == null)
            {
                _btnQuXiao = transform.Find("Bottom/BtnQuXiao").GetComponent<Button>();
                // The listener is attached once, when the button is first looked up. UpdateData
                // reaches both buttons through updateFixed, which hooks up both listeners.
                _btnQuXiao.onClick.AddListener(onClickBtnQuXiao);
            }
            return _btnQuXiao;
        }
    }

    Button BtnGuDing
    {
        get
        {
            if (_btnGuDing == null)
            {
                _btnGuDing = transform.Find("Bottom/BtnGuDing").GetComponent<Button>();
                _btnGuDing.onClick.AddListener(onClickBtnGuDing);
            }
            return _btnGuDing;
        }
    }

    public bool IsFixed
    {
        get
        {
            var guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId);
            var equipObjectInstance = Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(guid);
            // Reads false when no equip instance exists for the guid. In that case the setter
            // changes nothing.
            return null != equipObjectInstance && equipObjectInstance.IsFixed;
        }

        set
        {
            var guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId);
            var equipObjectInstance = Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(guid);
            if (null != equipObjectInstance)
            {
                equipObjectInstance.IsFixed = value;
            }
        }
    }

    private void Awake()
    {
        // The listener separates single and double clicks on the preview image.
        ClickEventListener listener = ClickEventListener.Get(transform.Find("Top/Image").gameObject);
        listener.SetClickEventHandler(onClickImage);
        listener.SetDoubleClickEventHandler(onDoubleClickImage);
    }

    private void OnDestroy()
    {
        if (null != _camera)
        {
            ObserveCamera observeCamera = _camera.GetComponent<ObserveCamera>();
            if (null != observeCamera)
            {
                GameObject.Destroy(observeCamera);
            }
            // Removes only a Camera component it added; the GameObject, and a camera it had,
            // belong to the lab object.
            if (_isAddedCamera)
            {
                GameObject.Destroy(_camera);
            }
            _camera = null;
        }
        // The screen-sized texture goes with its tile.
        if (null != _renderTexture)
        {
            GameObject.Destroy(_renderTexture);
        }
    }

    private void onClickImage(GameObject go)
    {
        select();

        IContainer container = DependencyInjection.Container;
        VLabUIAction uiAction = container.Resolve<VLabUIAction>();
        uiAction.ObserveTarget(entityId);

        var guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId);
        var labObj = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(guid);
        FreeCameraController.Instance.MoveToElement(labObj.transform, 0.6f);
    }

    private void onDoubleClickImage(GameObject go)
    {
        // Selecting and then unselecting at once keeps the window expanded and the click flag set,
        // but shows no highlight and starts no countdown.
        select();
        Unselect();

        IContainer container = DependencyInjection.Container;
        VLabUIAction uiAction = container.Resolve<VLabUIAction>();
        uiAction.SwitchBestViewTarget(entityId);
    }

    private void onClickBtnQuXiao()
    {
        // The fixed flag is written to the model first, so updateFixed reads the new value.
        IsFixed = false;

        //update ui
        updateFixed(true);

        // If another object is now the editor's last operated one, this tile is removed, the
        // window is shown for that object and closed automatically. Otherwise the tile is only
        // moved within the window.
        wnd.FreshAutoUnExpandTime();

        //更新 wnd 观测物
        if (entityId != MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId)
        {
            //remove
            wnd.RemoveObserveItem(this);

            //add
            MonoSingleton<VLabEditor>.Instance.ShowObserveWnd(MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId);

            wnd.AutoClose();
        }
        else
        {
            //move
            wnd.MoveObserveItem(this);
        }

    }

    private void onClickBtnGuDing()
    {
        IsFixed = true;

        //update ui
        updateFixed(true);

        wnd.FreshAutoUnExpandTime();
    }

    private void select()
    {
        wnd.Select(this);
        wnd.DoExpand();

        // This is set after wnd.Select returns, so a click ends with the flag true even if the
        // window calls Select() on this tile.
        _isClickFromUI = true;
    }

    private void FixedUpdate()
    {
        // The countdown runs on the fixed timestep. One second at a 0.02 step is 50 FixedUpdate
        // calls.
        updateAutoUnselect(Time.fixedDeltaTime);
    }

    private void updateAutoUnselect(float deltaTime)
    {
        if (_isClickFromUI)
        {
            // Once the countdown reaches zero it stays there, and nothing more happens until
            // Select() sets it again.
            if (_autoUnselectTime > 0f)
            {
                _autoUnselectTime -= deltaTime;

                if (_autoUnselectTime <= 0f)
                {
                    Unselect();
                }
            }
        }
        else
        {
            // Without a click, the highlight is dropped on the first fixed step in which the
            // editor's last operated object is a different entity.
            if (MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId != entityId)
            {
                Unselect();
            }
        }

    }

    /// <summary>
    /// When expanded, both image badges are hidden and the bottom buttons show the state. When
    /// collapsed, only the badge matching the fixed state is shown. Either way, exactly one of the
    /// two bottom buttons is active.
    /// </summary>
    private void updateFixed(bool isExpand)
    {
        if (IsFixed)
        {
            BtnQuXiao.gameObject.SetActive(true);
            BtnGuDing.gameObject.SetActive(false);
            if (isExpand)
            {
                ImageNormal.gameObject.SetActive(false);
                ImageFixed.gameObject.SetActive(false);
            }
            else
            {
                ImageNormal.gameObject.SetActive(false);
                ImageFixed.gameObject.SetActive(true);
            }
        }
        else
        {
            BtnQuXiao.gameObject.SetActive(false);
            BtnGuDing.gameObject.SetActive(true);
            if (isExpand)
            {
                ImageFixed.gameObject.SetActive(false);
                ImageNormal.gameObject.SetActive(false);
            }
            else
            {
                ImageFixed.gameObject.SetActive(false);
                ImageNormal.gameObject.SetActive(true);
            }
        }
    }

    public void Expand()
    {
        Bottom.SetActive(true);
        updateFixed(true);
    }

    public void UnExpand()
    {
        Bottom.SetActive(false);
        updateFixed(false);
    }

    public void UpdateData(ObserveWnd wnd, string entityId)
    {
        this.wnd = wnd;
        this.entityId = entityId;

        // The camera is set up before the selection and badge UI are reset.
        UpdateObserveCamera();

        ImageSelect.gameObject.SetActive(false);

        updateFixed(false);

        Unselect();
    }

    public void UpdateObserveCamera()
    {
        IContainer container = DependencyInjection.Container;
        VLabObjectData VLabObjectContrl = container.Resolve<VLabObjectData>();

        //获得配置路径
        string tmppath = VLabObjectContrl.GetObserveCameraObjectPath(entityId);

        // 如果为空，则非法
        if (!string.IsNullOrEmpty(tmppath))
        {
            //获得场景中的gameobject
            string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(entityId);
            // If the path is empty, the object is missing or the child is not found, the earlier
            // camera and texture stay as they were.
            GameObject go = Singleton<LabObjectManager>.Instance.GetLabObjGoByID(guid);

            if (null != go)
            {
                //根据路径获得transform
                Transform tmptrans = go.transform.Find(tmppath);
                if (null != tmptrans)
                {
                    // A camera already on the child is reused and left in place by OnDestroy.
                    _camera = tmptrans.GetComponent<Camera>();
                    if (null == _camera)
                    {
                        _camera = tmptrans.gameObject.AddComponent<Camera>();
                        _isAddedCamera = true;
                    }

                    ObserveCamera observeCamera = tmptrans.GetComponent<ObserveCamera>();
                    if (null == observeCamera)
                    {
                        observeCamera = tmptrans.gameObject.AddComponent<ObserveCamera>();
                    }
                    // Tells the ObserveCamera which object to keep visible; it hides the other lab
                    // objects while rendering.
                    observeCamera.observeEquipObject = go;

                    // Only the lab-object layer is drawn, and only depth is cleared between
                    // frames.
                    _camera.cullingMask = 1 << LayerMasker.LabObjectLayer;
                    _camera.clearFlags = CameraClearFlags.Depth;
                    _camera.orthographic = true;

                    if (null == _renderTexture)
                    {
                        // The texture is created once at the screen size when first needed and is
                        // reused on later calls even if the screen size changes; OnDestroy frees it.
                        _renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
                    }

                    // The same texture is the camera's output and the tile's image.
                    _camera.targetTexture = _renderTexture;
                    RawImage.texture = _renderTexture;

                    //配置
                    float size = VLabObjectContrl.GetObserveCameraSize(entityId);
                    // Size and clip planes come from each entity's own settings.
                    float near = VLabObjectContrl.GetObserveCameraNear(entityId);
                    float far = VLabObjectContrl.GetObserveCameraFar(entityId);
                    _camera.orthographicSize = size;
                    _camera.nearClipPlane = near;
                    _camera.farClipPlane = far;
                }
            }
        }
    }

    public void Select()
    {
        // Select is called from outside this tile. It shows the highlight, starts a one-second
        // countdown and marks the selection as not coming from a click.
        ImageSelect.gameObject.SetActive(true);

        _autoUnselectTime = CAutoUnselectTime;
        _isClickFromUI = false;
    }

    public void Unselect()
    {
        _autoUnselectTime = 0;
        ImageSelect.gameObject.SetActive(false);
    }
}
