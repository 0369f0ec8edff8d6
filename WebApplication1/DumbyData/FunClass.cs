/*
 * Holds one row of the grid page's data: an id, name, vote count, date added, image path and a
 * list of options. The constructor derives the image path from a face number and gives every
 * instance the same two options, Yes with value 1 and No with value 2. All fields sit behind plain
 * get/set properties with no checks.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace WebApplication1.DumbyData
{
    public class FunClass
    {
        private int _id;
        private string _name;
        private int _votecount;
        private string _img;
        private DateTime _dateadded;
        private List<RunOptions> _options;

        public FunClass(int id, string name, int voteCount, DateTime time, int faceID)
        {
            Id = id;
            Name = name;
            VoteCount = voteCount;
            DateAdded = time;
            // E.g. faceID 6 gives images/faces/face6.png; the path is relative and is not checked
            // to exist.
            Image = "images/faces/face" + faceID + ".png";
            // Each instance builds its own list, so changing one object's options leaves the
            // others unchanged.
            Options = new List<RunOptions>
            {
                new RunOptions
                {
                    RunName = "Yes",
                    RunValue = "1"
                },
                new RunOptions
                {
                    RunName = "No",
                    RunValue = "2"
                }
            };
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int VoteCount
        {
            get { return _votecount; }
            set { _votecount = value; }
        }

        public string Image
        {
            get { return _img; }
            set { _img = value; }
        }

        public DateTime DateAdded
        {
            get { return _dateadded; }
            set { _dateadded = value; }
        }

        public List<RunOptions> Options
        {
            get { return _options; }
            set { _options = value; }
        }
    }
}
