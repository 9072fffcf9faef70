/*
 * sqlite-net row holding a timestamp under an auto-incremented key.
 */
using SQLite;
using System;

namespace PrivaDor.DAL.Tables
{
    public class TimeDetails
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
