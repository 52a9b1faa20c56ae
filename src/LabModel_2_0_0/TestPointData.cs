using System.Collections.Generic;

namespace LabModel_2_0_0
{
    /// <summary>
    /// One key point of the experiment: its title, text paragraphs and images.
    /// </summary>
    public class TestPointData
    {
        public string title;
        public List<string> contents;
        public List<string> images;
    }
}
