// A window that hosts PreviewFlowControl, shows the folder given on the command line once the
// control has loaded, and writes each index the control tells its listeners. Windows only.
// Usage: PreviewFlowExample.exe [FOLDER]

using System;
using System.Windows;
using wpfPreviewFlowControl;

class Program : IPreviewFlowControlListener
{
    [STAThread]
    static void Main(string[] args)
    {
        string folderPath = args.Length > 0 ? args[0] : Environment.CurrentDirectory;

        PreviewFlowControl previewFlowControl = new PreviewFlowControl();
        previewFlowControl.AddListener(new Program());
        previewFlowControl.Loaded += (sender, e) => previewFlowControl.ShowFolder(folderPath);

        Window window = new Window();
        window.Title = "Preview flow: " + folderPath;
        window.Width = 900;
        window.Height = 220;
        window.Content = previewFlowControl;
        new Application().Run(window);
    }

    public void OnScrollTo(int index)
    {
        Console.WriteLine("OnScrollTo " + index);
    }
}
