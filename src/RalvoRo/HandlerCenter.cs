/*
 * Starts the message handlers. InitHandlerCenter runs three steps in order: it builds the handler
 * list, which holds only a CenterStageMsgHandler, finds each handler's instance method named
 * Update by reflection and stores it with its target in _UpdateList, and then calls each handler's
 * Init. _UpdateList is created on its first Add, so another call to InitHandlerCenter builds new
 * handlers and appends their entries to the existing list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
namespace RalvoRo
{
    public class HandlerCenter : MonoSingleton<HandlerCenter>
    {
        private struct HandlerMethodInfo
        {
            MethodInfo Method;
            object CallObject;
            public HandlerMethodInfo(MethodInfo x,object y)
            {
                Method=x;
                CallObject=y;
            }
            /// <summary>
            /// Reflection passes no arguments, so the Update method must take no parameters or
            /// Invoke throws.
            /// </summary>
            public void Invoke()
            {
                Method.Invoke(CallObject,null);
            }
        }
        private List<IHandler> _MsgHandlers;
        private List<HandlerMethodInfo> _UpdateList;
        public void InitHandlerCenter()
        {
            CreateList();
            AddList();
            InitList();
        }
        private void CreateList()
        {
            
            _MsgHandlers=new List<IHandler>()
            {
                new CenterStageMsgHandler()
            };
        }
        private void InitList()
        {
            for(int i=0;i<_MsgHandlers.Count;i++)
            {
                if(_MsgHandlers[i]!=null)
                    _MsgHandlers[i].Init();
            }
        }
        private void AddList()
        {
            for(int i=0;i<_MsgHandlers.Count;i++)
            {
                if(_MsgHandlers[i]!=null)
                {
                    // GetMethod throws AmbiguousMatchException if a handler has overloaded Update
                    // methods. CenterStageMsgHandler declares no Update, so nothing is added for
                    // it and _UpdateList stays null.
                    MethodInfo updateMethod=_MsgHandlers[i].GetType().GetMethod("Update",BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public);
                    if(updateMethod!=null)
                    {
                        HandlerMethodInfo methodInfo=new HandlerMethodInfo(updateMethod,_MsgHandlers[i]);
                        Add(methodInfo);
                    }
                }
            }
        }
        private void Add(HandlerMethodInfo handlerMethodInfo)
        {
            if(_UpdateList==null)
                _UpdateList=new List<HandlerMethodInfo>();
            _UpdateList.Add(handlerMethodInfo);
        }
    }
}
