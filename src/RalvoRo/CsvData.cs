using System.Collections.Generic;

namespace RalvoRo
{
    /// <summary>
    /// CSV数据: the rows of a CSV file in file order.
    /// </summary>
    internal class CsvData
    {
        private List<Row> rows = new List<Row>();
        public List<Row> Rows
        {
            get { return rows; }
        }

        public void AddRow(Row row)
        {
            rows.Add(row);
        }
    }
}
