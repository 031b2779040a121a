/*
 * Holds the data for one carousel entry: an identifier, a brush for drawing it, an optional
 * category identifier and category brush, an arbitrary attached object and a stored point. Each
 * property only reads or writes its backing field, with no checks or change notification.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace wpfPreviewFlowControl
{
    public class CarouselItem
    {
        private Brush _Brush;
        private Brush _BrushCategory;
        private string _ID;
        private string _CategoryID;
        private object _Object;
        private Point _MouseMovePoint;

        /// <summary>
        /// Sets only the identifier, brush and attached object, so BrushCategory and CategoryID
        /// stay null and MouseMovePoint stays at (0,0) until assigned.
        /// </summary>
        public CarouselItem(string ID, Brush brush, Object Object1)
        {
            _Brush = brush;
            _ID = ID;
            _Object = Object1;
        }

        public Brush Brush
        {
            get { return _Brush; }
            set { _Brush = value; }
        }

        public Brush BrushCategory
        {
            get { return _BrushCategory; }
            set { _BrushCategory = value; }
        }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string CategoryID
        {
            get { return _CategoryID; }
            set { _CategoryID = value; }
        }

        public object Object1
        {
            get { return _Object; }
            set { _Object = value; }
        }

        /// <summary>
        /// Point is a struct, so the getter returns a copy, and changing X or Y on that copy leaves
        /// the stored point unchanged.
        /// </summary>
        public Point MouseMovePoint
        {
            get { return _MouseMovePoint; }
            set { _MouseMovePoint = value; }
        }
    }
}
