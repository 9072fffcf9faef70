/*
 * Describes a node in a selectable item tree, with separate icons for the selected and deselected
 * states, nested child nodes and a click callback that receives the node itself.
 */
using PrivaDor.CommonHelper;
using System;
using System.Collections.Generic;

namespace PrivaDor.Models
{
    public class EntityClass
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string SelectedStateIcon { get; set; }
        public string DeselectedStateIcon { get; set; }
        public bool IsSelected { get; set; }
        public List<EntityClass> ChildItems { get; set; }
        public Action<EntityClass> OnClickListener { get; set; }
    }
}
