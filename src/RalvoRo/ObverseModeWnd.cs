using Autofac;
using LitJson;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// The observation mode's bar: the observed object's name and the button that leaves the mode.
    /// </summary>
    [VLabWnd(WndGroupType.Com_Common)]
    public class ObverseModeWnd : VLabWndBase, IMsgSender
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Button _btnExit;

        private string _guid;

        protected override void BindEvents()
        {
            _btnExit.onClick.AddListener(OnClickExit);
        }

        public void SetData(string guid)
        {
            _guid = guid;
            JsonData json = LabObjectManager.Instance.GetLabObjJsonDataByID(guid);
            _name.text = json != null && json.ContainsKey("ObjName") ? json["ObjName"].ToString() : string.Empty;
        }

        /// <summary>
        /// The camera leaves the observed object's best angle for the view it had before.
        /// </summary>
        public void ExitBestView()
        {
            string entityId = MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(_guid);
            VLabUIAction uiAction = DependencyInjection.Container.Resolve<VLabUIAction>();
            if (uiAction.IsBestAgnleState(entityId))
            {
                uiAction.DoubleClickLabObj(entityId);
            }
        }

        private void OnClickExit()
        {
            this.SendMsgByChannel(MsgChannel.Data, "CameraViewState", new LabObjectBoolData { isTrue = false });
        }
    }
}
