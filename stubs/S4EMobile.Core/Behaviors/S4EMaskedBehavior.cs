// Stand-in for the S4EMobile framework (plan operator's own library): applies a mask to an entry while typing ('X' = one typed character).
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace S4EMobile.Core.Behaviors
{
    public class S4EMaskedBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaskProperty =
            BindableProperty.Create(nameof(Mask), typeof(string), typeof(S4EMaskedBehavior), null);

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue) || string.IsNullOrEmpty(Mask))
            {
                return;
            }
            string digitado = new string(e.NewTextValue.Where(c => c == 'X' || !Mask.Contains(c)).ToArray());
            var texto = new StringBuilder();
            int i = 0;
            foreach (char c in Mask)
            {
                if (i == digitado.Length)
                {
                    break;
                }
                texto.Append(c == 'X' ? digitado[i++] : c);
            }
            ((Entry)sender).Text = texto.ToString();
        }
    }
}
