/*
 * Chooses how a meeting point is drawn in a list: a point whose status is OPEN gets
 * SelectedTemplate, and every other status gets NormalTemplate.
 */
using Daldemex.JALVIREL.Shared.Models.Meeting.Enums;

namespace Daldemex.JALVIREL.App.Helpers
{
    public class PointTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate SelectedTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {

            // The cast assumes each bound item is a PointDTO.
            if (((Shared.Models.Meeting.PointDTO)item).Status == PointStatus.OPEN)
            {
                return SelectedTemplate;
            }
            return NormalTemplate;
        }
    }
}
