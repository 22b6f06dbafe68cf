/*
 * Turns chart labels and a list of datasets into the text of a Chart.js configuration.
 * GenerateChartJS writes each dataset's type, label, numbers and colours, then wraps them with the
 * chart's own type, the quoted labels and the caller's options text. Labels are escaped and
 * quoted, but colours and options are inserted raw.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PMIS_General
{
    public enum Chart_Type
    {
        Bar,
        Line
    }

    /// <summary>
    /// One Chart.js dataset. Colours are written to the script as they are given, so callers pass
    /// them with their quotes.
    /// </summary>
    public class DataSets
    {
        public string Label;
        public Chart_Type ChartType;
        public List<decimal> data = new List<decimal>();
        public List<string> Backgroundcolor = new List<string>();
        public List<string> Hovercolor = new List<string>();
    }

    /// <summary>
    /// Builds the inside of a Chart.js 2 configuration object; callers wrap it as
    /// new Chart(canvas, {...}).
    /// </summary>
    public class ChartJS_Class
    {
        List<string> Labels;
        List<DataSets> Datasets;
        Chart_Type ChartType;
        string Options;

        public ChartJS_Class(List<string> labels, List<DataSets> datasets, Chart_Type chartType, string options)
        {
            Labels = labels;
            Datasets = datasets;
            ChartType = chartType;
            Options = options;
        }

        public string GenerateChartJS()
        {
            // Numbers use the invariant culture, so 50.5 is written as 50.5 even under a culture
            // with a comma decimal separator; an empty data list gives data: [].
            string sets = string.Join(", ", Datasets.Select(d =>
                "{ type: " + Quote(TypeName(d.ChartType)) + ", label: " + Quote(d.Label) +
                ", data: [" + string.Join(",", d.data.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "]" +
                ", backgroundColor: [" + string.Join(",", d.Backgroundcolor) + "]" +
                ", hoverBackgroundColor: [" + string.Join(",", d.Hovercolor) + "] }"));

            return "type: " + Quote(TypeName(ChartType)) +
                ", data: { labels: [" + string.Join(",", Labels.Select(Quote)) + "], datasets: [" + sets + "] }" +
                ", options: {" + Options + "}";
        }

        static string TypeName(Chart_Type t)
        {
            return t.ToString().ToLowerInvariant();
        }

        static string Quote(string s)
        {
            // Backslashes are doubled before quotes are escaped, because the other order would
            // double the backslashes added for quotes; a"b becomes "a\"b" and null becomes "".
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
