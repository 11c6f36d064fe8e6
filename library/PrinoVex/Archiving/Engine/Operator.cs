/*
 * Each comparison member carries its operator text in a DescriptionAttribute, which has to be read
 * back by reflection.
 */
using System.ComponentModel;
namespace PrinoVex.Archiving.Engine
{
    public enum Operator
    {
        [Description("=")] EQUALTO,

        /// <summary>
        /// LIKE is the only member whose text is a word rather than a symbol.
        /// </summary>
        [Description("LIKE")] LIKE,

        [Description(">")] GREATERTHAN,

        [Description("<")] LESSTHAN,

        [Description("<>")] NOTEQUALTO,

        [Description(">=")] GREATERTHANEQUALTO,

        [Description("<=")] LESSTHANEQUALTO
    }
}
