/*
 * Holds a conversion's name, unit, exponent, limits and eight calibration point pairs, each as
 * text.
 */
namespace FenvoVik
{
    class TemplateData
    {
        public string AD_Name = "";
        public string AD_Unit = "";
        public string Exponent = "";

        public string Limit_Min = "";
        public string Limit_Max = "";

        public string[] Point_From = new string[8];
        public string[] Point_To = new string[8];
        
    }
}
