/*
 * A static slot that holds one policy head, shared across pages.
 */
using MiroVio.Models.Entities;

namespace MiroVio.Views
{
    public static class Common
    {
        public static INS_POLICY_HEAD ExpandedPolicyDetails { get; set; }
    }
}
