/*
 * A serializable map background made of image, display name and layout strings plus a color.
 * BackgroundColor is not serialized; the Color string converts it through ColorConverter on every
 * read and write, so an unset color is written as ARGBColor:0:0:0:0.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class Background
    {
        [IgnoreDataMember]
        public Color BackgroundColor { get; set; }

        [DataMember]
        public string Color
        {
            get
            {
                return ColorConverter.SetColor(BackgroundColor);
            }
            set
            {
                BackgroundColor = ColorConverter.GetColor(value);
            }
        }

        [DataMember]
        public string BackgroundImage { get; set; }

        [DataMember]
        public string DisplayNameMap { get; set; }

        [DataMember]
        public string Layout { get; set; }
    }
}
