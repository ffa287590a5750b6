using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalreVo.Models
{
    /// <summary>
    /// An add-on form as JSON: Pages, each of Rows, each of Columns, each of Inputs. The same shape
    /// is the catalogue's Components and, filled in, an agreement add-on's Answers.
    /// </summary>
    public class RootComponent
    {
        public List<ComponentData> Pages { get; set; } = new List<ComponentData>();
    }

    public class ComponentData
    {
        public List<ComponentRow> Rows { get; set; }
    }

    public class ComponentRow
    {
        public List<ComponentColumn> Columns { get; set; }
    }

    public class ComponentColumn
    {
        public ObservableCollection<Input> Inputs { get; set; }
    }
}
