// Stand-in for the PanCardView library: a carousel that shows the selected item's view, with its controls as children.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PanCardView.Controls;
using Xamarin.Forms;

namespace PanCardView
{
    public class CarouselView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null,
                propertyChanged: (b, o, n) => ((CarouselView)b).ItensAlterados());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CarouselView)b).Mostrar());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null,
                propertyChanged: (b, o, n) => ((CarouselView)b).Mostrar());

        /// <summary>
        /// SlideShowDuration is only stored here, so the selection moves only through Avancar from
        /// the arrows; in PanCardView a positive duration moves the slides on by itself, and a
        /// swipe also changes them.
        /// </summary>
        public static readonly BindableProperty SlideShowDurationProperty =
            BindableProperty.Create(nameof(SlideShowDuration), typeof(int), typeof(CarouselView), 0);

        private View itemAtual;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int SlideShowDuration
        {
            get { return (int)GetValue(SlideShowDurationProperty); }
            set { SetValue(SlideShowDurationProperty, value); }
        }

        private List<object> Itens
        {
            get { return ItemsSource == null ? new List<object>() : ItemsSource.Cast<object>().ToList(); }
        }

        // Moves the selection by passo items, going round at the ends.
        internal void Avancar(int passo)
        {
            var itens = Itens;
            if (itens.Count == 0)
            {
                return;
            }
            int posicao = (itens.IndexOf(SelectedItem) + passo + itens.Count) % itens.Count;
            SelectedItem = itens[posicao];
        }

        private void ItensAlterados()
        {
            var itens = Itens;
            if (SelectedItem != null && itens.Contains(SelectedItem))
            {
                Mostrar();
            }
            else
            {
                SelectedItem = itens.FirstOrDefault();
            }
        }

        private void Mostrar()
        {
            if (itemAtual != null)
            {
                Children.Remove(itemAtual);
                itemAtual = null;
            }
            if (SelectedItem != null && ItemTemplate != null)
            {
                itemAtual = (View)ItemTemplate.CreateContent();
                itemAtual.BindingContext = SelectedItem;
                Children.Insert(0, itemAtual);
            }
            var itens = Itens;
            foreach (var indicadores in Children.OfType<IndicatorsControl>())
            {
                indicadores.Atualizar(itens.IndexOf(SelectedItem), itens.Count);
            }
        }
    }
}
