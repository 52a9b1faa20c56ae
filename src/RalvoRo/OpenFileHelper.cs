/*
 * On Windows, shows the native open-file dialog for png, jpg or jpeg images, starting in a folder
 * remembered by OpenDialog. The chosen file is copied into the resource save folder under a new
 * Guid name. Only that new file name is returned. A cancelled dialog, a rejected extension, a
 * failed copy or any other platform gives an empty string.
 */
using System;
using RalvoRo.UI;

namespace RalvoRo
{
    public class OpenFileHelper
    {
        /// <summary>
        /// 获取要打开的图片路径,window系统下使用其特有的打开文件的方法，如果是其他系统自定义的方法，目前好像没办法弄
        /// </summary>
        /// <returns></returns>
        public static string GetOpenImageFilePath()
        {
            string tempPic = "";
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer
                || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                // The filter string ends in a double null, as the Win32 open-file dialog requires
                // for its list of filter pairs. The file and title strings are blank buffers whose
                // lengths cap what the dialog can write back.
                OpenFileName f = new OpenFileName();
                f.dlgOwner = WindowDll.windowHandle;//应用程序句柄，发送到打开文件的窗口
                //文件打开窗口结构体大小
                f.structSize = System.Runtime.InteropServices.Marshal.SizeOf(f);
                //文件过滤字符
                f.filter = "图片（png、jpg和jpeg）" + ConstantData.ImageFormat + "\0\0";
                //空间大小
                f.file = new string(new char[256]);
                //char数组长度
                f.maxFile = f.file.Length;
                //文件标题
                f.fileTitle = new string(new char[64]);
                //char数组长度
                f.maxFileTitle = f.fileTitle.Length;

                OpenDialogType opendialogtype = OpenDialogType.Image;
                // The starting folder comes from OpenDialog's store for image dialogs, the same
                // store that SavePath updates below.
                string path = OpenDialog.LoadPath(opendialogtype, DefaultPathType.Desktop);
                f.initialDir = path;
                f.title = "请选择图片文件";			//窗口标题
                f.defExt = "*.png";			//文件第一类型
                f.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//对话框选项

                if (WindowDll.GetOpenFileName(f))
                {
                    string nf = "";
                    try
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(f.file);
                        string sExt = fileInfo.Extension.ToLower();
                        // The extension is checked again after the dialog, ignoring case. Any
                        // other extension shows a tip for two seconds and returns the empty
                        // string.
                        if (sExt != ".png" && sExt != ".jpg" && sExt != ".jpeg")
                        {
                            ShowTipWnd tipWnd = VLabUIComponent.Instance.OpenWnd<ShowTipWnd>();
                            if (tipWnd != null)
                            {
                                tipWnd.SetShowText("无法加载此格式的图片文件", 2.0f);
                            }
                            return tempPic;
                        }

                        string dir = RaldeDor.GetResourceSavePath();
                        //生成新的文件名
                        nf = System.Guid.NewGuid().ToString() + fileInfo.Extension;
                        String path_s = System.IO.Path.GetDirectoryName(f.file); //直接获取所在绝对路径
                        // The folder is remembered before the copy, so it is kept even if the copy
                        // below fails.
                        OpenDialog.SavePath(opendialogtype, path_s);

                        if (nf == null || nf.Length < 1)
                        {
                            nf = "tmp.png";
                        }
                        if (!System.IO.Directory.Exists(dir))
                        {
                            System.IO.Directory.CreateDirectory(dir);
                        }
                        // The target path is dir and the new name joined without a separator, and
                        // an existing file is overwritten.
                        fileInfo.CopyTo(dir + nf, true);
                        tempPic = nf;
                    }
                    catch (Exception ex)
                    {
                        U3DUtil.PrintDebugData("Fail to copy file" + f.file, "white");
                        U3DUtil.PrintDebugData("ex:" + ex.Message + "\n" + ex.StackTrace, "white");
                    }
                }
            }
            else
            {
                ShowTipWnd tipWnd = VLabUIComponent.Instance.OpenWnd<ShowTipWnd>();
                if (tipWnd != null)
                {
                    tipWnd.SetShowText("Only Window system can open image!", 2.0f);
                }
            }
            // This stays empty unless the copy succeeded.
            return tempPic;
        } 
    }
}
