/*
 * Describes project line data in the shape XmlSerializer reads from PIM XML. Each public
 * read/write property maps to a child element of the same name. Each list marked with XmlElement
 * maps to repeated elements that sit directly inside the line, with no wrapper. A
 * Table_Project_Lines_PIM owns seven such lists, one per detail class below, and its constructor
 * starts them empty. Most values are kept as strings, so any text parses; only the int properties,
 * the sorting values and SortIndexXml, make deserialization fail on non-numeric text.
 */
namespace RENSANIX.Core.Model
{
    using System.Xml.Serialization;
    using System.Collections.Generic;

    /// <summary>
    /// One product line of a project. RensanixXMLReader parses these as a List under the root
    /// element name the caller passes.
    /// </summary>
    public class Table_Project_Lines_PIM {
        
        /// <summary>
        /// Like every plain string property here, this maps to a same-named child element and stays
        /// null if that element is absent.
        /// </summary>
        public string Project { get; set; }
        public string Product_No { get; set; }
        public string Item_No { get; set; }
        public string Product_Description_formatted { get; set; }
        public string Picture_Childs { get; set; }
        public string PosNo_Germany { get; set; }
        public string PosNo_Germany_Info { get; set; }
        public string PosNo_Germany_Prev { get; set; }
        public string PosNo_Germany_2 { get; set; }
        public string PosNo_Germany_2_Info { get; set; }
        public string OnlineShopLink { get; set; }
        public string HealthInsuranceCode_Description { get; set; }
        /// <summary>
        /// Kept as raw text with no date format imposed, so any value is accepted and comparisons
        /// on it are textual.
        /// </summary>
        public string Last_App_relevant_modify_Date { get; set; }
        /// <summary>
        /// Also text rather than bool, so values such as "true" or "1" arrive unchanged and are not
        /// checked.
        /// </summary>
        public string Last_modify_newer_then_last_App_Export { get; set; }
        public string ProjectProductdescriptionComplete { get; set; }
        public string ProjectIndicationsShortText { get; set; }
        public string ProjectIndicationsCompleteText { get; set; }
        public string ProjectTextDescription { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor and calls it before filling
        /// properties, then adds items into these existing lists. A line whose XML lacks a given
        /// child element therefore keeps that list empty rather than null.
        /// </summary>
        public Table_Project_Lines_PIM() {
            // initialize properties: otherwise they have to be assigned in a huge method
            Table_Picture_Path = new List<Table_Picture_Path>();
            Table_Measuring_Point = new List<Table_Measuring_Point>();
            Table_Project_Category_Relations = new List<Table_Project_Category_Relations>();
            Table_Project_File_Storage = new List<Table_Project_File_Storage>();
            Table_Project_Variant_PIM = new List<Table_Project_Variant_PIM>();
            Table_Project_Text = new List<Table_Project_Text>();
            Table_Project_Size_Layout = new List<Table_Project_Size_Layout>();
        }

        /// <summary>
        /// With XmlElement on a list there is no wrapper: each Table_Picture_Path child of the line
        /// becomes one item, in document order.
        /// </summary>
        [XmlElement("Table_Picture_Path")]
        public List<Table_Picture_Path> Table_Picture_Path { get; set; }

        [XmlElement("Table_Measuring_Point")]
        public List<Table_Measuring_Point> Table_Measuring_Point { get; set; }

        [XmlElement("Table_Project_Category_Relations")]
        public List<Table_Project_Category_Relations> Table_Project_Category_Relations { get; set; }

        [XmlElement("Table_Project_File_Storage")]
        public List<Table_Project_File_Storage> Table_Project_File_Storage { get; set; }

        [XmlElement("Table_Project_Variant_PIM")]
        public List<Table_Project_Variant_PIM> Table_Project_Variant_PIM { get; set; }

        [XmlElement("Table_Project_Text")]
        public List<Table_Project_Text> Table_Project_Text { get; set; }

        /// <summary>
        /// The element name given here must match the XML exactly, case included. A mismatch leaves
        /// the list empty without any error.
        /// </summary>
        [XmlElement("Table_Project_Size_Layout")]
        public List<Table_Project_Size_Layout> Table_Project_Size_Layout { get; set; }
    }

    /// <summary>
    /// One picture entry of a line. Private backing fields are invisible to XmlSerializer, so each
    /// element name comes from the public property name.
    /// </summary>
    public class Table_Picture_Path {
        
        private string file_NameField;
        
        private string file_TypeField;
        
        private string file_DescriptionField;
        
        /// <summary>
        /// Defaults to 0 when the File_Sorting element is absent. An empty or non-numeric element
        /// makes the whole read fail, and the reader returns null.
        /// </summary>
        private int file_SortingField;

        /// <summary>
        /// Renaming this property changes the expected element name, silently leaving the value
        /// null for existing XML.
        /// </summary>
        public string File_Name {
            get {
                return this.file_NameField;
            }
            set {
                this.file_NameField = value;
            }
        }

        public string File_Type {
            get {
                return this.file_TypeField;
            }
            set {
                this.file_TypeField = value;
            }
        }

        public string File_Description {
            get {
                return this.file_DescriptionField;
            }
            set {
                this.file_DescriptionField = value;
            }
        }

        public int File_Sorting {
            get {
                return this.file_SortingField;
            }
            set {
                this.file_SortingField = value;
            }
        }
    }

    /// <summary>
    /// One measuring point with JPG and EPS picture references and several descriptions, mapped
    /// element by element from the property names.
    /// </summary>
    public class Table_Measuring_Point {
        
        private string measuring_Picture_jpgField;
        
        private string measuring_Picture_epsField;
        
        private string measuring_DescriptionField;
        
        private string measuring_Description_2Field;
        
        private string measuring_Long_DescriptionField;
        /// <summary>
        /// Serialized like the other properties, so it is read from a SortIndexXml element. When
        /// that element is missing the value stays 0, and several items can then share index 0.
        /// </summary>
        public int SortIndexXml { get; set; }
        public string Measuring_Picture_jpg {
            get {
                return this.measuring_Picture_jpgField;
            }
            set {
                this.measuring_Picture_jpgField = value;
            }
        }

        public string Measuring_Picture_eps {
            get {
                return this.measuring_Picture_epsField;
            }
            set {
                this.measuring_Picture_epsField = value;
            }
        }

        public string Measuring_Description {
            get {
                return this.measuring_DescriptionField;
            }
            set {
                this.measuring_DescriptionField = value;
            }
        }

        public string Measuring_Description_2 {
            get {
                return this.measuring_Description_2Field;
            }
            set {
                this.measuring_Description_2Field = value;
            }
        }

        public string Measuring_Long_Description {
            get {
                return this.measuring_Long_DescriptionField;
            }
            set {
                this.measuring_Long_DescriptionField = value;
            }
        }
    }

    /// <summary>
    /// Relates a line to a category description and position number, both kept as text.
    /// </summary>
    public class Table_Project_Category_Relations {
        
        private string project_Category_Relations_DescriptionField;
        
        private string project_Category_Relations_PosNoField;
        public int SortIndexXml { get; set; }
        public string Project_Category_Relations_Description {
            get {
                return this.project_Category_Relations_DescriptionField;
            }
            set {
                this.project_Category_Relations_DescriptionField = value;
            }
        }

        /// <summary>
        /// Because PosNo is a string, leading zeros such as "007" survive; ordered as text, "10"
        /// sorts before "9".
        /// </summary>
        public string Project_Category_Relations_PosNo {
            get {
                return this.project_Category_Relations_PosNoField;
            }
            set {
                this.project_Category_Relations_PosNoField = value;
            }
        }
    }

    /// <summary>
    /// Stored picture files for a line. Unlike its sibling classes it carries Picture_Sorting
    /// instead of SortIndexXml.
    /// </summary>
    public class Table_Project_File_Storage {
        
        private string picture_jpgField;
        
        private string picture_epsField;
        
        private string picture_ActualizationField;
        
        /// <summary>
        /// Same int rule as File_Sorting: an absent element means 0, and non-numeric text fails the
        /// whole document.
        /// </summary>
        private int picture_SortingField;
        
        public string Picture_jpg {
            get {
                return this.picture_jpgField;
            }
            set {
                this.picture_jpgField = value;
            }
        }

        public string Picture_eps {
            get {
                return this.picture_epsField;
            }
            set {
                this.picture_epsField = value;
            }
        }

        /// <summary>
        /// Text only; whatever the element holds is returned unparsed.
        /// </summary>
        public string Picture_Actualization {
            get {
                return this.picture_ActualizationField;
            }
            set {
                this.picture_ActualizationField = value;
            }
        }

        public int Picture_Sorting {
            get {
                return this.picture_SortingField;
            }
            set {
                this.picture_SortingField = value;
            }
        }
    }

    /// <summary>
    /// One variant code with two size descriptions and two measure descriptions, all text.
    /// </summary>
    public class Table_Project_Variant_PIM {
        
        private string project_Variant_PIM_CodeField;
        
        private string project_Variant_PIM_Size1_DescriptionField;
        
        private string project_Variant_PIM_Size2_DescriptionField;
        
        private string project_Variant_PIM_Measure1_DescriptionField;
        
        private string project_Variant_PIM_Measure2_DescriptionField;
        public int SortIndexXml { get; set; }
        /// <summary>
        /// Codes are text, so a code like "0042" keeps its zeros and is never compared numerically
        /// here.
        /// </summary>
        public string Project_Variant_PIM_Code {
            get {
                return this.project_Variant_PIM_CodeField;
            }
            set {
                this.project_Variant_PIM_CodeField = value;
            }
        }

        public string Project_Variant_PIM_Size1_Description {
            get {
                return this.project_Variant_PIM_Size1_DescriptionField;
            }
            set {
                this.project_Variant_PIM_Size1_DescriptionField = value;
            }
        }

        public string Project_Variant_PIM_Size2_Description {
            get {
                return this.project_Variant_PIM_Size2_DescriptionField;
            }
            set {
                this.project_Variant_PIM_Size2_DescriptionField = value;
            }
        }

        public string Project_Variant_PIM_Measure1_Description {
            get {
                return this.project_Variant_PIM_Measure1_DescriptionField;
            }
            set {
                this.project_Variant_PIM_Measure1_DescriptionField = value;
            }
        }

        public string Project_Variant_PIM_Measure2_Description {
            get {
                return this.project_Variant_PIM_Measure2_DescriptionField;
            }
            set {
                this.project_Variant_PIM_Measure2_DescriptionField = value;
            }
        }
    }

    /// <summary>
    /// A text block of the line with its own sort value.
    /// </summary>
    public class Table_Project_Text {
        
        private string project_Text_DescriptionField;
        
        private string project_Text_SortingField;
        public int SortIndexXml { get; set; }
        public string Project_Text_Description {
            get {
                return this.project_Text_DescriptionField;
            }
            set {
                this.project_Text_DescriptionField = value;
            }
        }

        /// <summary>
        /// Project_Text_Sorting is a string while SortIndexXml is an int. Malformed text is
        /// accepted here, but the same text in SortIndexXml would fail the read.
        /// </summary>
        public string Project_Text_Sorting {
            get {
                return this.project_Text_SortingField;
            }
            set {
                this.project_Text_SortingField = value;
            }
        }
    }

    /// <summary>
    /// A size layout code and its description, both text.
    /// </summary>
    public class Table_Project_Size_Layout {
        
        private string project_Size_Layout_CodeField;
        
        private string project_Size_Layout_DescriptionField;
        /// <summary>
        /// Like the other SortIndexXml properties, it is read from an element named SortIndexXml
        /// and is 0 when that element is absent.
        /// </summary>
        public int SortIndexXml { get; set; }
        public string Project_Size_Layout_Code {
            get {
                return this.project_Size_Layout_CodeField;
            }
            set {
                this.project_Size_Layout_CodeField = value;
            }
        }

        public string Project_Size_Layout_Description {
            get {
                return this.project_Size_Layout_DescriptionField;
            }
            set {
                this.project_Size_Layout_DescriptionField = value;
            }
        }
    }
}
