<%@ Page Language="C#" Inherits="FredCK.EvdeLio.FaceDlg" %>
