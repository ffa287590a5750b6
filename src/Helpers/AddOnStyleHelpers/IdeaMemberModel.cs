/*
 * Groups a member with that member's ideas and exposes two computed strings for display: a title
 * built from the author's full name, and the idea descriptions joined into one text. Neither
 * computed property has a setter, so the setters of Author and Ideas raise change notifications
 * for them as well as for themselves. Views bound to Title or IdeasTextShow therefore refresh only
 * when Author or Ideas is reassigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JalreVo.Models.Requests;
using Newtonsoft.Json;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class IdeaMemberModel : INotifyPropertyChanged
    {
        Member _author;
        public Member Author
        {
            get
            {
                return _author;
            }
            set
            {
                if (Equals(_author, value))
                { return; }
                _author = value;
                // Title is derived from Author, so it is announced here as well; Title reads
                // Author.Fullname, so Author must be non-null whenever Title is read.
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaMemberModel>(e => e.Title));
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaMemberModel>(e => e.Author));
            }
        }

        public string Title {
            get
            {
                return Author.Fullname+" ideas";
            }
        }

        /// <summary>
        /// Starts as an empty list, so IdeasTextShow returns an empty string before Ideas is
        /// assigned.
        /// </summary>
        IList<IdeaModel> _ideas = new List<IdeaModel>();
        public IList<IdeaModel> Ideas
        {
            get
            {
                return _ideas;
            }
            set
            {
                // Reference comparison: editing items inside the current list raises nothing, so
                // IdeasTextShow is not announced again until a new list is assigned.
                if (Equals(Ideas, value))
                { return; }
                _ideas = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaMemberModel>(e => e.IdeasTextShow));
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaMemberModel>(e => e.Ideas));
            }
        }

        [JsonIgnore]
        public string IdeasTextShow { 
            get
            {
                string txt = "";
                foreach (IdeaModel item in Ideas)
                {
                    // Every description is followed by the separator, so ideas "A" and "B" give
                    // "A\n____\nB\n____\n", which ends with a trailing separator.
                    txt = txt + item.IdeaDescription +"\n____\n";
                }
                return txt;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
