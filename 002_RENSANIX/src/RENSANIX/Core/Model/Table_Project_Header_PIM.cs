/*
 * Holds a project header's last app-relevant modification date as text.
 */
namespace RENSANIX.Core.Model
{
    public class Table_Project_Header_PIM
    {
        public string Last_App_relevant_modify_Date { get; set; }
    }
}
