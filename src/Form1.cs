/*
 * The button passes the three typed values and both token boxes to Util.getToken and shows the
 * message it returns.
 */
using System;
using System.Windows.Forms;

namespace OAuth2_Anaf
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void btnToken_Click(object sender, EventArgs e)
        {
            lblRezultat.Text = Util.getToken(txtClientId.Text, txtClientSecret.Text, txtCallback.Text, txtBearer, txtRefresh);
        }
    }
}
