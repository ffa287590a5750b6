/*
 * Plain data holders for UI and agreement input: a picker's items and title, an editor's height
 * and optional captions, a pair of members, and a task whose dates get defaults at construction.
 * None of them holds logic, and callers fill them through constructors or setters.
 */
using System;
using System.Collections.Generic;
using JalreVo.Models.Requests;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class CustomPickerFormart
    {

        public CustomPickerFormart(List<string> items, string title)
        {
            this.Items = items;
            this.Title = title;
        }
        public List<string> Items { get; set; }
        public string Title { get; set; }
    }

    public class CustomEditorFormat
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public int Height { get; set; }

        public CustomEditorFormat(int height, string title = "", string subtitle = "")
        {
            this.Title = title;
            this.SubTitle = subtitle;
            this.Height = height;
        }
    }

    public class AgreementBetweenModel
    {

        public AgreementBetweenModel()
        {

        }

        public AgreementBetweenModel(Member firstMember, Member lastMember)
        {
            this.FirstMember = firstMember;
            // The lastMember argument is stored as SecondMember.
            this.SecondMember = lastMember;
        }
        public Member FirstMember { get; set; }
        public Member SecondMember { get; set; }
    }

    public class TaskModel
    {

        public string Description { get; set; }
        public DateTime StartDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Defaults to seven days after construction time, taken from its own DateTime.Now read,
        /// separate from the one StartDate uses.
        /// </summary>
        public DateTime EndDate { get; set; } = DateTime.Now.AddDays(7);
    }
}
