using UXDivers.Mirimex;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention Type view model.
    /// NOTE:
    /// The first type for each school is the default type "Interventions" 
    /// and cannot be deleted or changed.  The second is "Other" which 
    /// cannot be deleted or changed.  
    /// All types added after that can be changed or deleted.
    /// </summary>
    public class InterventionTypeView
    {
        /// <summary>
        /// Parameterless constructor for mapping; every property keeps its type default, so Id is 0
        /// and the type counts as a default (not custom) type.
        /// </summary>
        public InterventionTypeView()
        {

        }

        /// <summary>
        /// Id 0 makes this a default type, so NameDisplay is empty and ColorCodeDisplay ignores the
        /// grey set here.
        /// </summary>
        public InterventionTypeView(string name)
        {
            Id = 0;
            Name = name;
            Description = string.Empty;
            ColorCode = "#666666";
        }

        /// <summary>
        /// Description is left unset here, unlike the name-only constructor. PersonSignUpLimit
        /// stays 0, which counts as unlimited.
        /// </summary>
        public InterventionTypeView(int id, string name, string color)
        {
            Id = id;
            Name = name;
            ColorCode = color;
        }

        /// <summary>
        /// The unique id for the intervention type
        /// </summary>
        public int Id
        { get; set; }

        /// <summary>
        /// The unique name for the intervention type
        /// </summary>
        public string Name
        { get; set; }

        /// <summary>
        /// The description for the intervention type
        /// </summary>
        public string Description
        { get; set; }

        /// <summary>
        /// The color of the intervention type
        /// </summary>
        public string ColorCode
        { get; set; }

        /// <summary>
        /// The max number of sign ups
        /// for interventions of this type
        /// for a particular person at a time.
        /// For example, students can sign up 
        /// for only 2 tutorials at a time.
        /// Zero is treated as unlimited.
        /// </summary>
        public int PersonSignUpLimit
        { get; set; }

        /// <summary>
        /// The intervention type name for display
        /// </summary>
        public string NameDisplay
        {
            get
            {
                // Default types (Id 0 or 1) show no name; only custom types show their own Name.
                if(IsCustom == false)
                {
                    return string.Empty;
                }

                return Name;
            }
        }

        /// <summary>
        /// The intervention type color for display
        /// </summary>
        public string ColorCodeDisplay
        {
            get
            {
                //blue
                if (IsCustom == false)
                {
                    return "#A8B2C7";
                }

                return ColorCode;
            }
        }

        /// <summary>
        /// If this type is customized by the school 
        /// instead of the default name, etc.
        /// </summary>
        public bool IsCustom
        {
            get
            {
                //the first type is the default interventions
                //the second type is the default other
                //custom types start with a value of 2
                return Id > 1;
            }
        }

        public string FontColor
        {
            get
            {
                // Picks black or white text for the type's own ColorCode, not for
                // ColorCodeDisplay. Color channels are floats from 0 to 1, so the sum runs from 0
                // to 3.
                var color = Color.FromArgb(ColorCode);

                var colorSum = color.Red + color.Green + color.Blue;

                // Only very light colours get black text. E.g. #E6E6E6 is about 0.902 per channel,
                // sum 2.706, so black; #666666 is 0.4 per channel, sum 1.2, so white.
                if(colorSum >= 2.7)
                {
                    return "#000000";
                }
                else
                {
                    return "#FFFFFF";
                }
            }
        }
    }
}
