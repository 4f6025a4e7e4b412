/*
 * A window whose constructor only applies the designer's size and title.
 */
using System.Windows.Forms;

namespace Water_Converter {
    public partial class Form1 : Form {
        public Form1() {
            InitializeComponent();
        }
    }
}
