namespace RalvoRo.VLabDataManager
{
    public enum ValueParaType
    {
        Double,
        Integer,
        Percent,
        Temprature,
        Dropdown,
        Radio,
        Checkbox,
        Slider,
        Composite,
        Int,
        Float,
        FloatWithUnit,
        Enum
    }

    /// <summary>
    /// A value parameter of an element; ParaType says which kind below it is.
    /// </summary>
    public class ValuePara
    {
        public ValueParaType ParaType;
        public string ParaKey;
        public string ParaName;
        public string ParaUnit;
        public bool Editable;
    }

    /// <summary>A read-only value (Double).</summary>
    public class LabelValuePara : ValuePara
    {
        public string DisplayValue;
    }

    /// <summary>Integer and Int.</summary>
    public class IntValuePara : ValuePara
    {
        public int DisplayValue;
        public int StepValue;
        public int MinValue;
        public int MaxValue;
    }

    /// <summary>Percent, Temprature, Slider, Float and FloatWithUnit.</summary>
    public class FloatValuePara : ValuePara
    {
        public float DisplayValue;
        public float StepValue;
        public float MinValue;
        public float MaxValue;
        public string FormatValue;
    }

    /// <summary>
    /// One of the options in TypeValue (Dropdown, Radio and Enum); TypeName, when set, is the
    /// element's name for the chosen type.
    /// </summary>
    public class RadioValuePara : ValuePara
    {
        public string[] TypeValue;
        public string DisplayValue;
        public string TypeName;

        public string GetTypeName()
        {
            return TypeName;
        }
    }

    /// <summary>Any of the options in TypeValue (Checkbox).</summary>
    public class CheckValuePara : ValuePara
    {
        public string[] TypeValue;
        public string[] DisplayValue;
    }

    /// <summary>A value and its unit as two parameters (Composite).</summary>
    public class CompositeValuePara : ValuePara
    {
        public ValuePara[] DisplayValue;
    }
}
