/*
 * Watches the screen size each frame and broadcasts a "ScreenSizeChange" UI message from
 * coroutines. bChange starts true, so one message goes out shortly after startup. Each later size
 * change re-arms it, and the two counters decide when a coroutine is started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalvoRo.LabEvent;

namespace RalvoRo
{
    public class ScreenManager : MonoBehaviour
    {
        private Vector2 _v2LastScreenSize;
        private bool bChange = true;
        private float _fDelayCounter = 0f;
        private float _fCounter = 0f;
        public float NotifyDelay = 0.05f; //最新屏幕尺寸变化50毫秒后通知UI做出适应性变化


        private void Awake()
        {
            _v2LastScreenSize = new Vector2(Screen.width, Screen.height);
        }

        private void Update()
        {
            Vector2 v2CurrentScreenSize = new Vector2(Screen.width, Screen.height);
            if (_v2LastScreenSize != v2CurrentScreenSize)
            {
                bChange = true;
                // Grows only on frames where the size differs from the previous frame, so 0.1 s of
                // such frames starts an extra message after a wait of NotifyDelay.
                _fDelayCounter += Time.deltaTime;
                _v2LastScreenSize = v2CurrentScreenSize;
                if (_fDelayCounter >= 0.1f)
                {
                    _fDelayCounter = 0;
                    StartCoroutine(SendMsg(NotifyDelay));
                }
            }

            if (bChange)
            {
                _fCounter += Time.deltaTime;
                // Example with NotifyDelay 0.05 and 0.02 s frames: the third frame reaches 0.06
                // and starts a zero-wait message.
                if (_fCounter >= NotifyDelay)
                {
                    _fCounter = 0;
                    StartCoroutine(SendMsg(0));
                }
            }
        }

        private IEnumerator SendMsg(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Only the zero-wait path clears the delay counter. Both paths clear bChange and the
            // frame counter before sending.
            if (waitTime == 0)
            {
                _fDelayCounter = 0;
            }
            _fCounter = 0;
            bChange = false;
            VLabMsgUtil.SendMsgUI("ScreenSizeChange", "ScreenManager");
        }
    }
}
