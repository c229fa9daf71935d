/*
 * Replaces the base view model's item loading so that each dependent-related action either fills
 * Itens with the plan's members or skips the list and opens the target page in place of this one.
 * For the card and service-token actions, the user must be the holder or be reported as
 * responsible by the API. In those actions, zero or one member opens the card or token page
 * directly, and two or more become a selectable list. Every fetched list is masked field by field
 * according to the app configuration before it is used. A processing overlay wraps the whole run,
 * and any exception shows its message and pops the page.
 */
using Associado.LanteTro.Pages;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado;
using S4EMobile.Planos.Associado.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
  public class DependentesViewModel : S4EMobile.Associado.ViewModels.DependentesViewModel
  {
    /// <summary>
    /// The method is async void, so callers cannot await it or observe its exceptions, and the
    /// catch below is the only place failures are handled.
    /// </summary>
    public override async void OnCarregarItens()
    {
      try
      {
        // Paired with OcultarCaixaProcessamento in the finally block, so the overlay is hidden on
        // every path, including the early returns.
        this.ExibirCaixaProcessamento();
        if (this.Acao == AcoesDependente.Carteira)
        {
          // The API is queried on every run, even when the holder check alone would already pass.
          bool isResponsavel = await new APICarteira().IsResponsavel();
          // The list is loaded only when the user is the holder (titular) or the API
          // reports them as responsible. Anyone else goes straight to their own card.
          if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == (int)S4EMobile.Associado.Models.GrauParentesco.Titular || isResponsavel)
          {
            List<Dependente> listaDependentes = await new APIAutenticacao().recuperarDependentes();
            // Each configuration flag masks independently and rewrites the fetched objects in
            // place. Names and mothers' names are each held in two properties, and both are masked
            // so neither keeps the raw value.
            if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
              listaDependentes.ForEach(item =>
              {
                item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
              });
            if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
              listaDependentes.ForEach(item => item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2));
            if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
              listaDependentes.ForEach(item =>
              {
                item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
              });
            // With no members returned, the card falls back to the logged-in user's own dependent
            // code.
            if (listaDependentes.Count.Equals(0))
            {
              PagCarteiraVirtual page = new PagCarteiraVirtual(BaseApp.usuarioLogado.codigoDependente.Value, "");
              // Inserting the new page beneath this one and then popping without animation swaps
              // the two pages, so Back from the card skips this screen.
              this.pagina.Navigation.InsertPageBefore(page, this.pagina);
              await this.pagina.Navigation.PopAsync(false);
            }
            else if (listaDependentes.Count.Equals(1))
            {
              // With exactly one member, that member's id opens the card directly instead of
              // showing a one-item list.
              PagCarteiraVirtual page = new PagCarteiraVirtual(listaDependentes[0].id, "");
              this.pagina.Navigation.InsertPageBefore(page, this.pagina);
              await this.pagina.Navigation.PopAsync(false);
            }
            else
              this.Itens = new ObservableCollection<Dependente>(listaDependentes);
            // Ends the method so the fallback navigation below, meant for non-responsible users,
            // does not also run.
            return;
          }
          // Reached only when the user is neither the holder nor responsible, so they see only
          // their own card.
          PagCarteiraVirtual page1 = new PagCarteiraVirtual(BaseApp.usuarioLogado.codigoDependente.Value, "");
          this.pagina.Navigation.InsertPageBefore(page1, this.pagina);
          await this.pagina.Navigation.PopAsync(false);
        }
        else if (this.Acao == AcoesDependente.RegraCarencia)
        {
          // Grace-period rules skip the relationship check and always show the list, even with
          // zero or one member.
          List<Dependente> listaDependentes = await new APIAutenticacao().recuperarDependentes();
          if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
            listaDependentes.ForEach(item =>
            {
              item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
              item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
            });
          if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
            listaDependentes.ForEach(item => item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2));
          if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
            listaDependentes.ForEach(item =>
            {
              item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
              item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
            });
          this.Itens = new ObservableCollection<Dependente>(listaDependentes);
        }
        else if (this.Acao == AcoesDependente.TokenAtendimento)
        {
          // Follows the card branch step for step, but the token page takes only the dependent
          // code.
          bool isResponsavel = await new APICarteira().IsResponsavel();
          if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == (int)S4EMobile.Associado.Models.GrauParentesco.Titular || isResponsavel)
          {
            List<Dependente> listaDependentes = await new APIAutenticacao().recuperarDependentes();
            if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
              listaDependentes.ForEach(item =>
              {
                item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
                item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
              });
            if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
              listaDependentes.ForEach(item => item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2));
            if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
              listaDependentes.ForEach(item =>
              {
                item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
                item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
              });
            if (listaDependentes.Count.Equals(0))
            {
              PagTokenAtendimento page = new PagTokenAtendimento(BaseApp.usuarioLogado.codigoDependente.Value);
              this.pagina.Navigation.InsertPageBefore(page, this.pagina);
              await this.pagina.Navigation.PopAsync(false);
            }
            else if (listaDependentes.Count.Equals(1))
            {
              PagTokenAtendimento page = new PagTokenAtendimento(listaDependentes[0].id);
              this.pagina.Navigation.InsertPageBefore(page, this.pagina);
              await this.pagina.Navigation.PopAsync(false);
            }
            else
              this.Itens = new ObservableCollection<Dependente>(listaDependentes);
            return;
          }
          PagTokenAtendimento page1 = new PagTokenAtendimento(BaseApp.usuarioLogado.codigoDependente.Value);
          this.pagina.Navigation.InsertPageBefore(page1, this.pagina);
          await this.pagina.Navigation.PopAsync(false);
        }
        else
        {
          // Coverage and "Meu Plano" list the plan's members; any other action leaves the screen without items.
          if (this.Acao != AcoesDependente.Cobertura && this.Acao != AcoesDependente.compartilhar)
            return;
          List<Dependente> listaDependentes = await new APIAutenticacao().recuperarDependentes();
          if (BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
            listaDependentes.ForEach(item =>
            {
              item.nome = BaseApp.LGPDMascaraDado(item.nome, 1);
              item.Nome = BaseApp.LGPDMascaraDado(item.Nome, 1);
            });
          if (BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
            listaDependentes.ForEach(item => item.cpf = BaseApp.LGPDMascaraDado(item.cpf, 2));
          if (BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
            listaDependentes.ForEach(item =>
            {
              item.NomeDaMae = BaseApp.LGPDMascaraDado(item.NomeDaMae, 1);
              item.nomeMae = BaseApp.LGPDMascaraDado(item.nomeMae, 1);
            });
          // Only coverage with exactly one member skips the list, and that page receives the whole
          // Dependente rather than an id. Sharing always lists, and coverage with zero members
          // shows an empty list.
          if (this.Acao == AcoesDependente.Cobertura && listaDependentes.Count.Equals(1))
          {
            PagCobertura page = new PagCobertura(listaDependentes[0]);
            this.pagina.Navigation.InsertPageBefore(page, this.pagina);
            await this.pagina.Navigation.PopAsync(false);
          }
          else
            this.Itens = new ObservableCollection<Dependente>(listaDependentes);
        }
      }
      catch (Exception ex)
      {
        // After the alert, the page is popped so the user returns to the previous screen instead
        // of staying on an unloaded list.
        await this.pagina.DisplayAlert("Erro", ex.Message, "OK");
        await this.pagina.Navigation.PopAsync();
      }
      finally
      {
        // Also runs after the early returns inside try.
        this.OcultarCaixaProcessamento();
      }
    }
  }
}
