/*
 * Draws a two-point line between a hanging point and a small ball found under fixed child paths,
 * so the line follows the ball as it moves. Start looks up the three children and sets the width,
 * and Update then rewrites both end points every frame.
 */
using UnityEngine;
namespace RalvoRo
{
    public class DianHeJianGalviRiaLiHelper : MonoBehaviour
    {
        private LineRenderer _lineRenderer;

        private Transform _posUp;
        private Transform _posDown;

        // Use this for initialization
        private void Start()
        {
            _lineRenderer = FindUtility.FindChild(this.transform, "GameObjScale/DianHeJianGalviRiaLiYanShiQi/XiaoQiuXuanKong/Line").GetComponent<LineRenderer>();
            _posUp = FindUtility.FindChild(this.transform, "GameObjScale/DianHeJianGalviRiaLiYanShiQi/XiaoQiuXuanKong/LinePoint");
            HingeJoint hj = _posUp.GetComponent<HingeJoint>();
            if (hj != null)
            {
                hj.connectedAnchor = hj.connectedAnchor;  
            }
            _posDown = FindUtility.FindChild(this.transform, "GameObjScale/DianHeJianGalviRiaLiYanShiQi/XiaoQiuXuanKong/JinShuXiaoQiu");
            _lineRenderer.startWidth = 0.014f;
            _lineRenderer.endWidth = 0.014f;
        }

        //设置线的开始和结束位置
        private void SetLine()
        {
            // The end points are the two transforms' world positions, refreshed every frame
            // because either end may move.
            _lineRenderer.SetPositions(new Vector3[] {
                    _posUp.position,  
                    _posDown.position
                    });
        }

        // Update is called once per frame
        private void Update()
        {
            SetLine();
        } 
    }
}
