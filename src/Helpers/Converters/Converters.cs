using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JalreVo.Helpers.AddOnStyleHelpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace JalreVo.Helpers.Converters
{
    /// <summary>
    /// Turns an add-on answer into a typed model. Answers arrive as JSON text (sometimes escaped
    /// once more by the server), as already typed models, or as JSON tokens.
    /// </summary>
    internal static class JsonValue
    {
        public static T Read<T>(object value) where T : class
        {
            if (value == null || value is T)
            {
                return value as T;
            }

            try
            {
                if (value is string text)
                {
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return null;
                    }

                    try
                    {
                        return JsonConvert.DeserializeObject<T>(text);
                    }
                    catch (JsonException)
                    {
                        return JsonConvert.DeserializeObject<T>(text.ToUnescapedJson());
                    }
                }

                return JToken.FromObject(value).ToObject<T>();
            }
            catch (Exception)
            {
                // A malformed answer shows as empty rather than breaking the whole list.
                return null;
            }
        }

        /// <summary>
        /// Reads a list, accepting a single object where a list is expected.
        /// </summary>
        public static List<T> ReadList<T>(object value) where T : class
        {
            if (value is string text && text.TrimStart().StartsWith("{", StringComparison.Ordinal))
            {
                var one = Read<T>(text);
                return one == null ? new List<T>() : new List<T> { one };
            }

            return Read<List<T>>(value) ?? new List<T>();
        }

        /// <summary>
        /// Name of an enum-or-string option such as "center" or KeyboardOptions.Email.
        /// </summary>
        public static string Option(object value)
        {
            return value?.ToString().Trim().ToLowerInvariant() ?? string.Empty;
        }
    }

    /// <summary>
    /// Base for the one-way converters: writing back through them is never needed.
    /// </summary>
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class InverseBoolConverter : IValueConverter
    {
        // A missing value counts as false, so its inverse shows the fallback view.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }

    /// <summary>
    /// AgreementStatus (or its int value) to the status name shown to the user.
    /// </summary>
    public class AgreementStatusConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var status = (AgreementStatus)System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return Enum.IsDefined(typeof(AgreementStatus), status) ? status.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// InputConfig.Aligment ("start", "center", "end") to the view's LayoutOptions.
    /// </summary>
    public class StringToAligmentConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (JsonValue.Option(value))
            {
                case "center":
                    return LayoutOptions.Center;
                case "end":
                    return LayoutOptions.End;
                default:
                    return LayoutOptions.Start;
            }
        }
    }

    /// <summary>
    /// InputConfig.Aligment to the label's TextAlignment.
    /// </summary>
    public class StringToTextAlignmentConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (JsonValue.Option(value))
            {
                case "center":
                    return TextAlignment.Center;
                case "end":
                    return TextAlignment.End;
                default:
                    return TextAlignment.Start;
            }
        }
    }

    /// <summary>
    /// InputConfig.Keyboard (a KeyboardOptions name) to the entry's Keyboard.
    /// </summary>
    public class StringToKeyboardConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (JsonValue.Option(value))
            {
                case "chat":
                    return Keyboard.Chat;
                case "email":
                    return Keyboard.Email;
                case "numeric":
                    return Keyboard.Numeric;
                case "telephone":
                    return Keyboard.Telephone;
                case "text":
                    return Keyboard.Text;
                case "url":
                    return Keyboard.Url;
                default:
                    return Keyboard.Default;
            }
        }
    }

    public class StringToUpperCase : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper(culture ?? CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Member.IsPrefered to the kind of stock the member holds.
    /// </summary>
    public class BoolToPreferedType : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? "Preferred" : "Common";
        }
    }

    /// <summary>
    /// An answer holding the agreement's members (a JSON list) to Member objects.
    /// </summary>
    public class StringToMemberList : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.ReadList<Member>(value);
        }
    }

    /// <summary>
    /// An answer holding one spitball member; a stored list shows its first member.
    /// </summary>
    public class StringToSpitballMember : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.ReadList<Member>(value).FirstOrDefault();
        }
    }

    /// <summary>
    /// With parameter "singledate" the answer is one date (shown as a date); otherwise it is a
    /// TimeFrameModel with start and end.
    /// </summary>
    public class JsonToTimeFrame : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.Equals(parameter as string, "singledate", StringComparison.OrdinalIgnoreCase))
            {
                if (value is DateTime date)
                {
                    return date;
                }

                if (value is string text && DateTime.TryParse(text.Trim('"'), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return date;
                }

                return JsonValue.Read<TimeFrameModel>(value)?.StartDate;
            }

            return JsonValue.Read<TimeFrameModel>(value) ?? new TimeFrameModel();
        }
    }

    public class JsonToAgreementBetween : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.Read<AgreementBetweenModel>(value) ?? new AgreementBetweenModel();
        }
    }

    /// <summary>
    /// An uploaded picture's answer (the upload response: Id and Path) to an Attachment whose Path
    /// the image shows.
    /// </summary>
    public class JsonToAttachment : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.Read<Models.Requests.Attachment>(value);
        }
    }

    public class JsonToIdea : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.ReadList<IdeaMemberModel>(value);
        }
    }

    /// <summary>
    /// Height of the ideas list: a title row per member plus a row per idea.
    /// </summary>
    public class JsonToIdeaListHeight : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var members = JsonValue.ReadList<IdeaMemberModel>(value);
            return members.Sum(m => 48d + 40d * (m.Ideas?.Count ?? 0));
        }
    }

    public class JsonToFrequencyPicker : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.Read<FrequencyModel>(value) ?? new FrequencyModel();
        }
    }

    public class JsonToTogglePicker : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.Read<TogglePickerModel>(value) ?? new TogglePickerModel();
        }
    }

    public class JsonToLocation : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.Read<LocationModel>(value) ?? new LocationModel();
        }
    }

    public class JsonToTask : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.ReadList<TaskModel>(value);
        }
    }

    /// <summary>
    /// Height of the task list: each task shows a description, its dates and a divider.
    /// </summary>
    public class JsonToTaskListHeight : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return JsonValue.ReadList<TaskModel>(value).Count * 120d;
        }
    }

    /// <summary>
    /// Height of the members' responsibilities: a title row per member plus its listed rows.
    /// </summary>
    public class ListToResponsabilitiesHeightList : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var members = value as IEnumerable<Member> ?? JsonValue.ReadList<Member>(value);
            return members.Sum(m => 40d + m.ResponsibilitiesListHeight);
        }
    }

    /// <summary>
    /// A subscription to its button text, e.g. "Basic - $4.99". Read by name because the
    /// subscription model only has to carry Name and ReadOnlyPrice.
    /// </summary>
    public class SubscriptionTitle : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var type = value.GetType();
            var name = type.GetProperty("Name")?.GetValue(value) as string;
            var price = type.GetProperty("ReadOnlyPrice")?.GetValue(value) as string;
            return string.IsNullOrEmpty(price) ? name ?? string.Empty : $"{name} - {price}";
        }
    }

    /// <summary>
    /// Height of the subscriptions list: every subscription cell has the same fixed layout.
    /// </summary>
    public class SubscriptionToListHeight : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = value is ICollection list ? list.Count : (value as IEnumerable)?.Cast<object>().Count() ?? 0;
            return count * 330d;
        }
    }

    /// <summary>
    /// An attachment (or its AgreementAttachmentType number) to the add-on title of its kind.
    /// </summary>
    public class AttachmentTitleConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int type;
            switch (value)
            {
                case Models.Requests.Attachment a:
                    type = a.Type;
                    break;
                case AttachmentGetResponse a:
                    type = a.Type;
                    break;
                case null:
                    return string.Empty;
                default:
                    type = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    break;
            }

            switch ((AgreementAttachmentType)type)
            {
                case AgreementAttachmentType.File:
                case AgreementAttachmentType.PDF:
                    return AppResources.AddOnsPDFTitle;
                case AgreementAttachmentType.Audio:
                    return AppResources.AddOnsAudioTitle;
                case AgreementAttachmentType.Picture:
                    return AppResources.AddOnsPictureTitle;
                case AgreementAttachmentType.Place:
                    return AppResources.AddOnsLocationTitle;
                default:
                    return AppResources.AddOnsTextTitle;
            }
        }
    }
}
