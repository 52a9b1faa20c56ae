using System.IO;
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VLab.Tests
{
    /// <summary>The player's host-side jobs: the file picker and its remembered folders.</summary>
    public class PlayerTests : UnityTest
    {
        public override void Dispose()
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            base.Dispose();
        }

        [Fact]
        public void PickedImageIsCopiedBesideTheLabAndItsFolderRemembered()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            string dir = TempDir();
            string picture = Path.Combine(dir, "photo.png");
            File.WriteAllBytes(picture, Png(8, 8));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "text");

            WindowDll.ChooseFile(picture);
            string name = OpenFileHelper.GetOpenImageFilePath();
            Assert.EndsWith(".png", name);
            Assert.True(File.Exists(RaldeDor.GetResourceSavePath() + name));
            Assert.Equal(dir, OpenDialog.LoadPath(OpenDialogType.Image));

            WindowDll.ChooseFile(Path.Combine(dir, "notes.txt"));
            Assert.Equal("", OpenFileHelper.GetOpenImageFilePath());
        }

        [Fact]
        public void DialogFallsBackToUserDataAndOnlyWindowsCanPick()
        {
            PlayerPrefs.SetString(OpenDialogType.LabFile.ToString(), "");
            Assert.Equal(Application.streamingAssetsPath + "/UserData", OpenDialog.LoadPath(OpenDialogType.LabFile));

            Assert.Equal("", OpenFileHelper.GetOpenImageFilePath());
            var tip = VLabUIComponent.Instance.FindWnd<ShowTipWnd>();
            Assert.Equal("Only Window system can open image!", tip.transform.Find("Text").GetComponent<Text>().text);
        }
    }
}
