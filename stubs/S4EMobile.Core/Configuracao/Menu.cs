// Stand-in for the S4EMobile framework (plan operator's own library): the menu settings and items.
using System;
using System.Collections.Generic;

namespace S4EMobile.Core.Configuracao
{
    public class Menu
    {
        public string usuarioFundoCor { get; set; }
        public string usuarioTextoCor { get; set; }
        public string textoCor { get; set; }
        public string rodapeTextoCor { get; set; }
        public string fundoCor { get; set; }
        public bool ordernar { get; set; }
        public System.Drawing.Point? tamanhoIcones { get; set; }
        public List<MenuItem> itens { get; set; } = new List<MenuItem>();
    }

    public class MenuItem
    {
        public Type Tipo { get; set; }
        public string Titulo { get; set; }
        public int Ordem { get; set; }
        public object[] Parametros { get; set; }
        public string Icone { get; set; }
        public string Comando { get; set; }
    }
}
