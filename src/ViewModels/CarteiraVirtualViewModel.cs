/*
 * Builds the virtual card for a dependent. It fetches the dependent by id and copies its id, name,
 * plan and company into a Carteira, showing the busy box while it works.
 */
using Associado.LanteTro.Model;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.VIewModels;
using System;

namespace Associado.LanteTro.ViewModels
{
    public class CarteiraVirtualViewModel : BaseViewModel
    {
        private Carteira carteira;
        public Carteira Carteira { get => carteira; set { carteira = value; OnPropertyChanged(); } }

        public async void CarregaDadosCarteira(int idDependente, string cpf)
        {
            try
            {
                ExibirCaixaProcessamento();
                var dependente = await new APIAutenticacao().recuperarDependente(idDependente);
                // A null result becomes an exception, so the catch below shows the not-found
                // message as an alert.
                if (dependente == null)
                    throw new Exception("Beneficiário não encontrado.");

                Carteira = new Carteira
                {
                    CodigoDependente = dependente.id,
                    NomeDependente = dependente.nome,
                    NomePlano = dependente.planoNome,
                    RazaoSocialEmpresa = dependente.empresa
                };
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                // Runs on success and on failure, so the busy box is hidden even after the error
                // alert has been closed.
                OcultarCaixaProcessamento();
            }
        }
    }
}
