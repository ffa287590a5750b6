// Namespaces that files of the first commit import but that hold nothing the app uses. A C#
// namespace exists only while it holds a type, so each gets one empty marker.
// Left out on purpose: JalreVo.Android and JalreVo.Services.Settings. Their usings were removed
// instead, because such a namespace would capture the unqualified names Android.* (in Droid/)
// and Settings.* (the Helpers.Settings class, in Services/) inside namespace JalreVo.

namespace JalreVo.Resx
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Constants
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Extensions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Common
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Controllers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Core.Models.AgreementDetails
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Services.GraphqlService
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Models.Response
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Models.ResponseModels
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.ViewModels.Base
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.ViewModels.AddOns
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.ViewModels.AgreementDetails
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.ViewModels.ViewPagesViewModel
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.ViewModels.InviteParticipantsPagesViewModel
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Views.OnBoardingPages
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Helpers.UserSettingsHelpers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace JalreVo.Events.AgreementDetailEvents
{
    internal static class NamespacePlaceholder
    {
    }
}
