<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="DownloadSampleFile.ascx.cs" Inherits="BelreRia.Controls.DownloadSampleFile" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
  <Triggers>
    <asp:PostBackTrigger ControlID="btnDownloadSample" />
  </Triggers>
  <ContentTemplate>
    <asp:Button ID="btnDownloadSample" runat="server" Text="Download sample file" OnClick="btnDownloadSample_Click" />
  </ContentTemplate>
</asp:UpdatePanel>
