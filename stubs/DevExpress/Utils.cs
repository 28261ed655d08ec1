// Stand-in for the DevExpress image collection (DevExpress.Utils). The pictures are not kept: the
// bars show captions only, so an image stream from resources (or none) loads nothing.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection(IContainer container) { container.Add(this); }

        public ImageCollectionStreamer ImageStream { get; set; }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        public void BeginInit() { }
        public void EndInit() { }
    }

    [Serializable]
    public class ImageCollectionStreamer
    {
    }

    public class ImageCollectionImages
    {
        public void SetKeyName(int index, string name) { }
    }
}
