namespace LabModel_2_0_0
{
    /// <summary>
    /// One step of the experiment. Public fields, because the panels pass them by ref.
    /// </summary>
    public class StepData
    {
        public string title;
        public string content;
        public string image;
    }
}
